/// <summary>
/// The two states of a shooter pattern: INTRO is 0 and RUNNING is 1.
/// </summary>
public enum ShooterPatternState
{
    INTRO,
    RUNNING
}
