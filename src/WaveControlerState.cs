public enum WaveControlerState
{
    /// <summary>
    /// RUSHING is 0: the game handler compares the state with default(WaveControlerState) to slow
    /// the combo countdown during the speed burst between waves.
    /// </summary>
    RUSHING,
    FIGHTING,
    WAIT
}
