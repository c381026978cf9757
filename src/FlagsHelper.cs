/// <summary>
/// Bit flags kept in an int, addressed by bit position (0 to 31).
/// </summary>
public static class FlagsHelper
{
    public static bool IsSet(int mask, int bit)
    {
        return (mask & (1 << bit)) != 0;
    }

    public static void Set(ref int mask, int bit)
    {
        mask |= 1 << bit;
    }
}
