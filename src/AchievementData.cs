using System;

/// <summary>
/// One achievement of the list (Resources/Achievements, the AchievementManager prefab's
/// AchievementsList). A mini-game achievement with id N belongs to mini-game N / 100 - 1.
/// RewardValue is an amount, or the item id for an ITEM reward; mini-game achievements pay it in
/// kamas.
/// </summary>
[Serializable]
public class AchievementData
{
    [JsonData] public int Id;
    [JsonData] public AchievementType AchievementType;
    [JsonData] public AchievementDifficulty AchievementDifficulty;
    [JsonData] public AchievementEvent Event;
    [JsonData] public int MaxValue;
    [JsonData] public AchievementRewardType RewardType;
    [JsonData] public int RewardValue;
}
