/// <summary>
/// What a world achievement pays. Callers name the kamas both KAMAS and KAMA: one value.
/// </summary>
public enum AchievementRewardType
{
    GEMS = 0,
    KAMAS = 1,
    KAMA = KAMAS,
    ITEM = 2,
    TOKEN = 3
}
