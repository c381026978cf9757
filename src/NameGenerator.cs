using UnityEngine;

/// <summary>
/// Random pet names: one start and one end, drawn from the lists below, and sometimes a middle.
/// </summary>
public static class NameGenerator
{
    private static readonly string[] Starts =
    {
        "Bou", "Pi", "Ta", "Mo", "Lu", "Fi", "Ki", "No", "Za", "Gri", "Pla", "Ro", "Chou", "Mi", "Bi", "Tou"
    };

    private static readonly string[] Middles =
    {
        "ra", "li", "po", "nu", "ki", "to", "ba", "me"
    };

    private static readonly string[] Ends =
    {
        "boul", "nou", "pette", "zou", "lin", "ko", "ska", "mi", "ton", "rine", "frou", "det", "x", "bix"
    };

    public static string GenPetName()
    {
        var name = Starts[Random.Range(0, Starts.Length)];
        if (Random.Range(0, 3) == 0)
            name += Middles[Random.Range(0, Middles.Length)];
        return name + Ends[Random.Range(0, Ends.Length)];
    }
}
