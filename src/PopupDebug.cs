/// <summary>
/// The debug popup of development builds, opened from the pause menu.
/// </summary>
public class PopupDebug : Popup
{
}
