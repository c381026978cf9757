namespace Assets.Scripts.game.miniGames.WhacAMole
{
    public enum MoleState
    {
        /// <summary>
        /// Hidden is 0: a new mole is Hidden, so WamBoard can pick its hole.
        /// </summary>
        Hidden,
        Spawning,
        Spawned,
        Hidding
    }
}
