/*
 * Builds the grid layout for a wave of invaders as a list of rows, each row a list of six integer
 * codes. Versus mode overrides the level and always yields the same ten-row grid. Otherwise the
 * level picks one of ten fixed five-row grids, with a fallback grid for any other level. Each call
 * builds fresh lists, so a caller can edit the result without affecting later calls.
 */
using System.Collections.Generic;

public class InvaderPatternMonster
{
    public static List<List<int>> GetPattern(int level)
    {
        // Rows appear in the order they are added below, and every branch adds rows, so the result
        // is never empty.
        var pattern = new List<List<int>>();
        // This is checked before the level, so in versus mode the level argument is ignored
        // entirely. InvaderGameHandler.Instance must already exist at this point, or this line
        // throws a NullReferenceException.
        if (InvaderGameHandler.Instance.VersusMode)
        {
            // The versus grid is one five-row block added twice, giving ten rows of six entries,
            // and each of its rows reads the same from either end.
            pattern.Add(new List<int> { 4, 4, 4, 4, 4, 4 });
            pattern.Add(new List<int> { 3, 3, 3, 3, 3, 3 });
            pattern.Add(new List<int> { 2, 2, 2, 2, 2, 2 });
            pattern.Add(new List<int> { 1, -1, 1, 1, -1, 1 });
            pattern.Add(new List<int> { 0, 0, 0, 0, 0, 0 });
            pattern.Add(new List<int> { 4, 4, 4, 4, 4, 4 });
            pattern.Add(new List<int> { 3, 3, 3, 3, 3, 3 });
            pattern.Add(new List<int> { 2, 2, 2, 2, 2, 2 });
            pattern.Add(new List<int> { 1, -1, 1, 1, -1, 1 });
            pattern.Add(new List<int> { 0, 0, 0, 0, 0, 0 });

            return pattern;
        }


        // Cases are matched by value, so their out-of-order listing has no effect. Levels 1
        // through 10 each get their own five-row grid of six entries per row.
        switch (level)
        {
            case 9:
                pattern.Add(new List<int> { 2, 5, 5, 5, 5, 2 });
                pattern.Add(new List<int> { 0, 3, 5, 5, 3, 0 });
                pattern.Add(new List<int> { 2, 2, 1, 1, 2, 2 });
                pattern.Add(new List<int> { 3, 1, 4, 4, 1, 3 });
                pattern.Add(new List<int> { -1, 4, 2, 2, 4, -1 });
                break;
            case 10:
                pattern.Add(new List<int> { 0, 5, 5, 5, 5, 0 });
                pattern.Add(new List<int> { 0, 2, 2, 2, 2, 0 });
                pattern.Add(new List<int> { 0, 0, 0, 0, 0, 0 });
                pattern.Add(new List<int> { 1, 3, 0, 0, 3, 1 });
                pattern.Add(new List<int> { 4, -1, 3, 3, -1, 4 });
                break;
            case 8:
                pattern.Add(new List<int> { 2, 5, 2, 2, 5, 2 });
                pattern.Add(new List<int> { 0, 3, 5, 5, 3, 0 });
                pattern.Add(new List<int> { 2, 2, 3, 3, 2, 2 });
                pattern.Add(new List<int> { 0, 1, 0, 0, 1, 0 });
                pattern.Add(new List<int> { 0, 4, 2, 2, 4, 0 });
                break;
            case 7:
                pattern.Add(new List<int> { 3, 3, 1, 1, 3, 3 });
                pattern.Add(new List<int> { 2, 2, 2, 2, 2, 2 });
                pattern.Add(new List<int> { 0, 0, 1, 1, 0, 0 });
                pattern.Add(new List<int> { 0, 1, 0, 0, 1, 0 });
                pattern.Add(new List<int> { 0, 2, 3, 3, 2, 0 });
                break;
            case 6:
                pattern.Add(new List<int> { 3, 2, 3, 3, 2, 3 });
                pattern.Add(new List<int> { 3, 3, 1, 1, 3, 3 });
                pattern.Add(new List<int> { 1, 2, -1, -1, 2, 1 });
                pattern.Add(new List<int> { 0, 0, 1, 1, 0, 0 });
                pattern.Add(new List<int> { 0, 0, 0, 0, 0, 0 });
                break;
            case 5:
                pattern.Add(new List<int> { 3, 3, 0, 0, 3, 3 });
                pattern.Add(new List<int> { 0, 0, 2, 2, 0, 0 });
                pattern.Add(new List<int> { 0, 0, 1, 1, 0, 0 });
                pattern.Add(new List<int> { 0, 2, 0, 0, 2, 0 });
                pattern.Add(new List<int> { 1, 0, 0, 0, 0, 1 });
                break;
            case 4:
                // Not every row is mirrored: this row, and rows in levels 2 and 3, differ between
                // their left and right halves, so code reading the grid cannot assume symmetry.
                pattern.Add(new List<int> { 2, 2, 2, 2, 2, 1 });
                pattern.Add(new List<int> { 0, 3, 0, 0, 3, 0 });
                pattern.Add(new List<int> { 0, 0, 1, 1, 0, 0 });
                pattern.Add(new List<int> { 0, 0, 0, 0, 0, 0 });
                pattern.Add(new List<int> { 1, 0, 0, 0, 0, 0 });
                break;
            case 3:
                pattern.Add(new List<int> { 0, 2, 2, 2, 2, 1 });
                pattern.Add(new List<int> { 0, 0, 0, 0, 1, 0 });
                pattern.Add(new List<int> { 0, 0, 1, 0, 0, 0 });
                pattern.Add(new List<int> { 0, 1, 0, 0, 0, 0 });
                pattern.Add(new List<int> { 1, 0, 0, 0, 0, 0 });
                break;
            case 2:
                pattern.Add(new List<int> { 0, 3, 2, 2, 3, 1 });
                pattern.Add(new List<int> { 0, 0, 0, 0, 1, 0 });
                pattern.Add(new List<int> { 0, 0, 1, 1, 0, 0 });
                pattern.Add(new List<int> { 0, 1, 0, 0, 0, 0 });
                pattern.Add(new List<int> { 1, 0, -1, -1, 0, 0 });
                break;
            case 1:
                pattern.Add(new List<int> { -1, 0, 0, 0, 0, -1 });
                pattern.Add(new List<int> { 0, 0, -1, -1, 0, 0 });
                pattern.Add(new List<int> { 0, 0, 1, 1, 0, 0 });
                pattern.Add(new List<int> { 1, 0, 0, 0, 0, 1 });
                pattern.Add(new List<int> { -1, 0, -1, -1, 0, -1 });
                break;
            // This branch is reached for any level outside 1 to 10, including 0, negative values
            // and values above 10, so every level still receives a five-row grid.
            default:
                pattern.Add(new List<int> { -1, -1, 0, 0, -1, -1 });
                pattern.Add(new List<int> { -1, 0, 0, 0, 1, -1 });
                pattern.Add(new List<int> { 0, 0, 1, 1, 0, 0 });
                pattern.Add(new List<int> { -1, 1, 0, 0, 0, -1 });
                pattern.Add(new List<int> { -1, -10, 0, 0, -1, -1 });
                break;
        }
        // Only the non-versus path reaches this return, and the grid here always has five rows.
        return pattern;
    }
}
