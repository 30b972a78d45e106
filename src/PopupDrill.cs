/// <summary>
/// The drill's depth popup, the twin of the probe's: the same slider, texts and colours.
/// </summary>
public class PopupDrill : PopupProbe
{
}
