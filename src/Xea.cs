/// <summary>
/// Keeps pet and money values out of plain sight in memory. Each character is XORed with a short
/// repeating key, so applying Of twice gives the text back. The key is below 0x40, so a character
/// never becomes a surrogate.
/// </summary>
public static class Xea
{
    private static readonly int[] Key = { 0x1B, 0x05, 0x2E, 0x13, 0x09, 0x34, 0x27 };

    public static string Of(this string value)
    {
        if (string.IsNullOrEmpty(value))
            return value;

        var chars = value.ToCharArray();
        for (int i = 0; i < chars.Length; i++)
            chars[i] = (char) (chars[i] ^ Key[i % Key.Length]);
        return new string(chars);
    }
}
