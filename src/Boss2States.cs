/// <summary>
/// Two states; NORMAL is 0, the default, and MOVING is 1.
/// </summary>
public enum Boss2States
{
    NORMAL,
    MOVING
}
