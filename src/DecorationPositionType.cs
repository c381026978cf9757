/// <summary>
/// Names the four room corners a decoration can sit in.
/// </summary>
public enum DecorationPositionType
{
    BottomLeft,
    BottomRight,
    TopLeft,
    TopRight
}
