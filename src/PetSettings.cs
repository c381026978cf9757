/// <summary>
/// Game balance values, read by PetSettingsHandler from Resources/PetSettings. Durations are in
/// seconds; a gauge runs from DEFAULT_MIN_VALUE to DEFAULT_MAX_VALUE.
/// </summary>
public class PetSettings
{
    // Gauges
    public int DEFAULT_MIN_VALUE;
    public int DEFAULT_MAX_VALUE;

    // Life step: one tick of the live pet every GLOBAL_TICK_DURATION seconds
    public float GLOBAL_TICK_DURATION;
    /// <summary>Seconds for one dropping to add 1 dirtiness.</summary>
    public float DIRTINESS_DURATION;
    public float CLEAN_DIRTINESS_DURATION;
    /// <summary>Dirtiness at or below this counts as clean.</summary>
    public int DIRTINESS_MIN_THRESHOLD;
    public float DIRTINESS_WITH_PLAY;
    public float ILLNESS_AVERAGE_DURATION;
    /// <summary>Seconds for an empty gauge to cost 1 health.</summary>
    public float EMPTY_GAUGE_HEALTH_LOSS_DURATION;
    /// <summary>Most health a reload may take per replayed day.</summary>
    public int MAX_RELOAD_HEALTH_LOSS;
    /// <summary>Seconds for the pet to lose 1 weight.</summary>
    public float WEIGHT_AVERAGE_DURATION;
    public int POO_MAX_VALUE;
    public int REFUSAL_DURATION;

    // Desires
    public float HAPPINESS_DESIRE_BONUS;
    public float BEAUTY_DESIRE_BONUS;
    public float KINDNESS_AND_MALICE_DESIRE_BONUS;

    // Items
    /// <summary>Percent of stat bonus per level of a worn skin.</summary>
    public float SkinBasePercentage;
    /// <summary>Percent of stat bonus per level of a placed decoration.</summary>
    public float DecorationBasePercentage;
    public int DefaultBackgroundItemId;
    public int DefaultPooItemId;
    public int IncubatorItemId;

    // Mini-games
    public int MaxMiniGameLevels;
    public int MaxAchievementsByGame;
    public int VersusMiniGameLevel;
    public int MiniGameDefaultEnergyCount;
    public int MiniGameEnergyMaxCount;
    public int MiniGameHappinessMaxCount;
    public int MiniGameCaloriesMaxCount;
    public int MiniGameContinueGemCost;
    public int SpinWheelRetryGemCost;

    // Social
    public int BeautyContestVoteCount;
    public int PetTransferCost;
    public int HarnessTransferCost;
}
