/*
 * Each frame, projects the camera's four screen corners and its centre onto the z = 0 plane to get
 * the visible area: LittleTrapezium, its edge lines, and PointCenter. For each edge it picks a
 * point on a circle around the player's current star. The circle's radius is the largest of the
 * telescope range, the space folder range and MinimumRange, plus Marge. It builds a line from that
 * point and the edge, then intersects the four lines pairwise to form BigTrapezium. With ShowLines
 * set, the shapes are drawn as debug lines.
 */
using UnityEngine;
using System.Collections.Generic;

public class CameraStars : MonoBehaviour
{
    public bool ShowLines;

    public List<Vector2> BigTrapezium;
    public List<Vector2> LittleTrapezium;
    public List<Line> LinesLittleTrapezium;
    public List<Line> LinesBigTrapezium;

    public static CameraStars Instance;
    
    public Vector2 PointCenter = Vector2.zero;
    public Vector2 PointCenterZero = Vector2.zero;
    
    /// <summary>
    /// Plane through the origin with normal (0, 0, -1), which is the z = 0 plane that the corner
    /// rays are cast onto.
    /// </summary>
    Plane plane = new Plane(new Vector3(0, 0, -1), Vector3.zero);

    List<Vector2> tangentPoints;
    
    public float Marge = 50;
    public float MinimumRange = 500;

    float dist;
    
    public void OnEnable()
    {
        // Instance is reassigned on every enable, so when several of these exist, the last one
        // enabled is the one others read.
        Instance = this;
    }

    void Update ()
    {
        LittleTrapezium = new List<Vector2>();
        dist = 0;
        
        // Corners are added bottom-left, bottom-right, top-right, top-left. The edge lines and
        // intersections below depend on this order.
        Ray ray = GetComponent<Camera>().ScreenPointToRay(new Vector3(0, 0));
        plane.Raycast(ray, out dist);
        LittleTrapezium.Add(ray.GetPoint(dist));

        ray = GetComponent<Camera>().ScreenPointToRay(new Vector3(GetComponent<Camera>().pixelWidth, 0));
        plane.Raycast(ray, out dist);
        LittleTrapezium.Add(ray.GetPoint(dist));

        ray = GetComponent<Camera>().ScreenPointToRay(new Vector3(GetComponent<Camera>().pixelWidth, GetComponent<Camera>().pixelHeight));
        plane.Raycast(ray, out dist);
        LittleTrapezium.Add(ray.GetPoint(dist));

        ray = GetComponent<Camera>().ScreenPointToRay(new Vector3(0, GetComponent<Camera>().pixelHeight));
        plane.Raycast(ray, out dist);
        LittleTrapezium.Add(ray.GetPoint(dist));

        ray = GetComponent<Camera>().ScreenPointToRay(new Vector3(GetComponent<Camera>().pixelWidth / 2f, GetComponent<Camera>().pixelHeight / 2f));
        plane.Raycast(ray, out dist);
        PointCenter = ray.GetPoint(dist);

        // The screen-centre ground point, offset by the camera's own position.
        PointCenterZero = PointCenter - GetComponent<Camera>().transform.position.ToVector2();

        if (ShowLines)
        {
            Debug.DrawLine(LittleTrapezium[0], LittleTrapezium[1], Color.cyan);
            Debug.DrawLine(LittleTrapezium[1], LittleTrapezium[2], Color.cyan);
            Debug.DrawLine(LittleTrapezium[2], LittleTrapezium[3], Color.cyan);
            Debug.DrawLine(LittleTrapezium[3], LittleTrapezium[0], Color.cyan);
        }

        // Edge i runs from corner i to corner i+1, with edge 3 wrapping back to corner 0.
        LinesLittleTrapezium = new List<Line>();
        LinesLittleTrapezium.Add(new Line(LittleTrapezium[0], LittleTrapezium[1]));
        LinesLittleTrapezium.Add(new Line(LittleTrapezium[1], LittleTrapezium[2]));
        LinesLittleTrapezium.Add(new Line(LittleTrapezium[2], LittleTrapezium[3]));
        LinesLittleTrapezium.Add(new Line(LittleTrapezium[3], LittleTrapezium[0]));
        if (ShowLines)
        {
            for (int i = 0; i < 4; i++)
            {
                // Square sizes 0, 5, 10 and 15 tell the corners apart; corner 0 is drawn with size
                // 0.
                DrawSquare(LittleTrapezium[i], 5 * i);
            }
        }


        tangentPoints = new List<Vector2>();
        // For example, a telescope range of 300, a space folder range of 400 and a MinimumRange of
        // 500 give 500; adding a Marge of 50 makes 550.
        float circleRadius = Mathf.Max(GameplayManager.Instance.Player.TelescopeRange, GameplayManager.Instance.Player.SpaceFolderRange);
        circleRadius = Mathf.Max(circleRadius, MinimumRange);
        circleRadius += Marge;

        for (int i = 0; i < 4; i++)
        {
            float a = LinesLittleTrapezium[i].A;
            float valueA = 0;
            float valueB = 0;
            float valueC = 0;
            float valueD = 0;
            // A zero A is split by the edge's x spread. Under 1 unit gives the candidates (r, 0)
            // and (-r, 0); otherwise the candidates are (0, r) and (0, -r).
            if (Mathf.Approximately(Mathf.Abs(a), 0f))
            {
                if (Mathf.Abs(LinesLittleTrapezium[i].PointA.x - LinesLittleTrapezium[i].PointB.x) < 1)
                {
                    valueA = circleRadius;
                    valueB = 0;
                    valueC = -circleRadius;
                    valueD = 0;
                }
                else
                {
                    valueA = 0;
                    valueB = circleRadius;
                    valueC = 0;
                    valueD = -circleRadius;
                }
            }
            else
            {
                // The candidates lie on y = a·x with a = -1/A, at distance r from the origin.
                // delta is 4·gamma·r², so x = ±r/√gamma. For example, A = 1 and r = 550 give a =
                // -1 and gamma = 2, so the candidates are about (388.9, -388.9) and (-388.9,
                // 388.9).
                a = -1 / LinesLittleTrapezium[i].A;
                float gamma = a * a + 1;
                float delta = -4 * gamma * -(circleRadius * circleRadius);
                valueA = Mathf.Sqrt(delta) / (2 * gamma);
                valueC = -Mathf.Sqrt(delta) / (2 * gamma);
                valueB = a * valueA;
                valueD = a * valueC;
            }

            Vector2 resultA = new Vector2(valueA, valueB);
            Vector2 resultB = new Vector2(valueC, valueD);

            // The candidate nearer to the edge's first point (taken relative to PointCenter) is
            // kept and shifted by the player's current star position.
            Vector2 fromCenter = LinesLittleTrapezium[i].PointA - PointCenter;
            if (Vector2.Distance(fromCenter, resultA) < Vector2.Distance(fromCenter, resultB))
            {
                tangentPoints.Add(resultA + GameplayManager.Instance.Player.CurrentStarPosition.ToVector2());
            }
            else tangentPoints.Add(resultB + GameplayManager.Instance.Player.CurrentStarPosition.ToVector2());
            if (ShowLines) DrawSquare(tangentPoints[tangentPoints.Count - 1], Color.yellow, 20);
        }

        LinesBigTrapezium = new List<Line>();
        for (int i = 0; i < 4; i++)
        {
            // Big line i is built from tangent point i and little edge i, so the indices match
            // across both lists.
            LinesBigTrapezium.Add(new Line(tangentPoints[i], LinesLittleTrapezium[i]));
        }

        List<Vector2> intersections = new List<Vector2>();
        // Intersection i is the corner shared by big lines i and i+1, wrapping at 3.
        intersections.Add(LinesBigTrapezium[0].Intersection(LinesBigTrapezium[1]));
        intersections.Add(LinesBigTrapezium[1].Intersection(LinesBigTrapezium[2]));
        intersections.Add(LinesBigTrapezium[2].Intersection(LinesBigTrapezium[3]));
        intersections.Add(LinesBigTrapezium[3].Intersection(LinesBigTrapezium[0]));

        // Each big line is re-ended on its two corners: line i runs from intersection i to
        // intersection i-1, wrapping at 0.
        LinesBigTrapezium[0].PointA = intersections[0];
        LinesBigTrapezium[1].PointA = intersections[1];
        LinesBigTrapezium[2].PointA = intersections[2];
        LinesBigTrapezium[3].PointA = intersections[3];

        LinesBigTrapezium[0].PointB = intersections[3];
        LinesBigTrapezium[1].PointB = intersections[0];
        LinesBigTrapezium[2].PointB = intersections[1];
        LinesBigTrapezium[3].PointB = intersections[2];

        // BigTrapezium is replaced only when the first two corners are more than 1 unit apart;
        // otherwise the last stored shape is kept.
        if (Vector2.Distance(intersections[0], intersections[1]) > 1)
        {
            BigTrapezium = intersections;
        }

        // Drawing is skipped while BigTrapezium is still empty.
        if (ShowLines && BigTrapezium.Count > 0)
        {
            Debug.DrawLine(BigTrapezium[0], BigTrapezium[1], Color.Lerp(Color.green, Color.blue, 0f));
            Debug.DrawLine(BigTrapezium[1], BigTrapezium[2], Color.Lerp(Color.green, Color.blue, 0.33f));
            Debug.DrawLine(BigTrapezium[2], BigTrapezium[3], Color.Lerp(Color.green, Color.blue, 0.66f));
            Debug.DrawLine(BigTrapezium[3], BigTrapezium[0], Color.Lerp(Color.green, Color.blue, 1f));

            for (int i = 0; i < 4; i++)
            {
                DrawSquare(BigTrapezium[i], 5 * i);
            }
        }
    }
    
    public void DrawSquare(Vector2 point, float size = 5)
    {
        DrawSquare(point, Color.magenta, size);
    }

    /// <summary>
    /// Each corner sits size units from the point on both axes, so a side is 2·size long. Nothing
    /// is drawn unless ShowLines is set.
    /// </summary>
    public void DrawSquare(Vector2 point, Color color, float size = 5)
    {
        if (ShowLines)
        {
            Vector2 p1 = point + new Vector2(-size, -size);
            Vector2 p2 = point + new Vector2(size, -size);
            Vector2 p3 = point + new Vector2(size, size);
            Vector2 p4 = point + new Vector2(-size, size);
            Debug.DrawLine(p1, p2, color);
            Debug.DrawLine(p2, p3, color);
            Debug.DrawLine(p3, p4, color);
            Debug.DrawLine(p4, p1, color);
        }
    }
}
