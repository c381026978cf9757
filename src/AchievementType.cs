/// <summary>
/// WORLD achievements are always active and their rewards are collected in the collection screen;
/// MINI_GAME achievements are drawn three at a time per mini-game and pay kamas at the game's end.
/// </summary>
public enum AchievementType
{
    WORLD = 0,
    MINI_GAME = 1
}
