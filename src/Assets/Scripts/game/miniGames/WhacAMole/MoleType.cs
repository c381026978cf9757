/*
 * Mole kinds; Normal comes first, so an unset MoleType reads as Normal.
 */
namespace Assets.Scripts.game.miniGames.WhacAMole
{
    public enum MoleType
    {
        Normal,
        Bomb,
        Shield,
        Speed
    }
}
