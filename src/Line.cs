using UnityEngine;

/// <summary>
/// The straight line through PointA and PointB, y = A x + B. A vertical line keeps A at 0 as
/// well; it is told apart by the equal x of its points.
/// </summary>
public class Line
{
    public Vector2 PointA;
    public Vector2 PointB;
    public float A;
    public float B;

    private bool _isVertical;

    public float Length
    {
        get { return Vector2.Distance(PointA, PointB); }
    }

    public Line(Vector2 pointA, Vector2 pointB)
    {
        PointA = pointA;
        PointB = pointB;
        _isVertical = Mathf.Approximately(pointA.x, pointB.x);
        if (!_isVertical)
        {
            A = (pointB.y - pointA.y) / (pointB.x - pointA.x);
            B = pointA.y - A * pointA.x;
        }
    }

    /// <summary>
    /// The line through point parallel to the given one.
    /// </summary>
    public Line(Vector2 point, Line parallel) : this(point, point + parallel.PointB - parallel.PointA)
    {
    }

    public Line GetPerpendicularLine(Vector2 point)
    {
        return new Line(point, point + new Vector2(PointA.y - PointB.y, PointB.x - PointA.x));
    }

    /// <summary>
    /// Parallel lines never meet, and the result is then infinite or NaN.
    /// </summary>
    public Vector2 Intersection(Line line)
    {
        if (_isVertical)
        {
            return new Vector2(PointA.x, line.A * PointA.x + line.B);
        }
        if (line._isVertical)
        {
            return new Vector2(line.PointA.x, A * line.PointA.x + B);
        }
        float x = (line.B - B) / (A - line.A);
        return new Vector2(x, A * x + B);
    }
}
