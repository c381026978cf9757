/// <summary>
/// Banner positions TOP 1 and BOTTOM 2; no member is zero.
/// </summary>
public enum IronSourceBannerPosition
{
    TOP = 1,
    BOTTOM = 2
}
