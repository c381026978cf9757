/// <summary>
/// Two shield kinds: CLASSIC is 0 and FREEZE is 1.
/// </summary>
public enum ShieldType
{
    CLASSIC,
    FREEZE
}
