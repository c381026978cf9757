/// <summary>
/// The ways to relaunch a mini-game; each can be used once per game.
/// </summary>
public enum RelaunchType
{
    Gems,
    Ad
}
