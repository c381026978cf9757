/// <summary>
/// The kinds of content in the runner mini-game, numbered 0 to 4.
/// </summary>
public enum RunnerContentType
{
    Wall,
    EnemyBullet,
    Coin,
    Bonus,
    Cloud
}
