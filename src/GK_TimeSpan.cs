/// <summary>
/// Time spans with explicit values: TODAY 0, WEEK 1, ALL_TIME 2.
/// </summary>
public enum GK_TimeSpan
{
    ALL_TIME = 2,
    WEEK = 1,
    TODAY = 0
}
