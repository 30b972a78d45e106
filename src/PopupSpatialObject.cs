using UnityEngine;

public class PopupSpatialObject : Popup
{
    /// <summary>
    /// World x of the selected spatial object, set before Show; the popup stands above it.
    /// </summary>
    public float PositionX;

    public override void Show()
    {
        transform.position = new Vector3(PositionX, transform.position.y, transform.position.z);
        base.Show();
    }
}
