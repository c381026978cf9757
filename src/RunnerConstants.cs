// simple class for all Runner related constants
public class RunnerConstants
{
    /// <summary>
    /// Const values are inlined into every caller at compile time.
    /// </summary>
    public const short RunnerBoardCellSize = 9;
    public const int StartZ = 14;
}
