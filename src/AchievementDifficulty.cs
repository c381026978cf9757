/// <summary>
/// Stars of an achievement, stored as its number: the collection toggles pass 0 to 2 and the view's
/// animator triggers are "open" plus the number.
/// </summary>
public enum AchievementDifficulty
{
    EASY = 0,
    MEDIUM = 1,
    HARD = 2
}
