/*
 * Keeps a UI arrow pointing from ObjectCenter toward ObjectToPoint and pins it to the screen edge.
 * The target is clamped inside the stars camera's viewport, and the arrow shows only while the
 * target lies off-screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class Arrow : MonoBehaviour
{
    public Transform ObjectToPoint;
    public Transform ObjectCenter;

    private Image _icon;
    private RectTransform _rectTransform;

    private void Start ()
    {
        _icon = GetComponent<Image>();
        _rectTransform = GetComponent<RectTransform>();
    }

    private void LateUpdate ()
    {
        Vector2 dir = ObjectToPoint.position - ObjectCenter.position;
        float rotation = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

        // Atan2 gives 0 for a target straight to the right; the -90 offset turns that into a
        // rotation of -90 about Z.
        transform.rotation = Quaternion.AngleAxis(rotation - 90, Vector3.forward);

        Vector2 pos = View.Instance.CameraStars.WorldToViewportPoint(ObjectToPoint.position);

        Vector2 boundingPos = new Vector2(Mathf.Clamp(pos.x, 0, 1), Mathf.Clamp(pos.y, 0, 1));

        // If clamping puts the spot on the top edge but the target is lower than the camera, the
        // spot is mirrored in x and moved to the bottom edge.
        if (boundingPos.y == 1)
        {
            if(View.Instance.CameraStars.transform.position.y > ObjectToPoint.position.y) boundingPos = new Vector2(1 - boundingPos.x, 0);
        }

        // Clamping only shrinks a component that lay outside 0..1, so the icon shows only then.
        // For example, pos (0.5, 1.4) clamps to (0.5, 1), and 2.21 > 1.25.
        _icon.enabled = pos.sqrMagnitude > boundingPos.sqrMagnitude;

        // The canvas height is fixed at 800 units and the width follows the screen aspect, so a
        // 1920x1080 screen gives about 1422.
        float canvasHeight = 800;
        float canvasWidth = canvasHeight * ((float)Screen.width / Screen.height);

        // The viewport range 0..1 is recentred to -0.5..0.5 and scaled to canvas units, so
        // viewport (1, 0.5) becomes (width/2, 0).
        Vector2 spot = new Vector2((boundingPos.x - 0.5f) * canvasWidth, (boundingPos.y - 0.5f) * canvasHeight);
        
        _rectTransform.anchoredPosition = spot + View.Instance.CameraGUI.transform.position.ToVector2();
    }
}
