/// <summary>
/// What raises an achievement: the game code reports an event and a value, and every active
/// achievement of that event moves (AchievementManager.UpdateAchievementValue adds,
/// SetAchievementValue sets). The *Distinct events carry a mini-game id, kept as a bit.
/// </summary>
public enum AchievementEvent
{
    // mini-games
    Score = 0,
    SafeScore = 1,
    Monsters = 2,
    Combo = 3,
    CollectPieces = 4,
    ArkanoidRacketCorners = 5,
    ArkanoidBlocStrike = 6,
    SnakeLength = 7,
    SnakeLength20Duration = 8,
    MatchGreatMove = 9,
    MatchGreatPattern = 10,
    InvaderNoDefense = 11,
    TenTenColorLine = 12,
    TenTenMultiLine = 13,
    WhacAMoleKillShielded = 14,
    WhacAMoleKillSpeed = 15,
    WhacAMoleAccuracy = 16,

    // account
    MiniGameLevel5 = 100,
    MiniGameLevel10 = 101,
    MiniGameLevel5Distinct = 102,
    MiniGameLevel10Distinct = 103,
    Versus = 104,
    VersusWon = 105,
    VersusDominate = 106,
    DominateDistinctPlayers = 107,
    TotalDominationPlayer = 108,
    BeautyContestRegister = 109,
    BeautyContestVote = 110,
    BeautyContestGoodVote = 111,
    ChangeBackground = 112,
    Decorate = 113,
    DressPet = 114,
    EducateSlappingBonta = 115,
    EducateSlappingBrakmarian = 116,
    EducateCarressingBonta = 117,
    EducateCarressingBrakmarian = 118,
    FacebookShare = 119,
    RateApp = 120
}
