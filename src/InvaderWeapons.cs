public enum InvaderWeapons
{
    /// <summary>
    /// None is 0, the default: pet and monsters fire the pooled bullet until a bonus or the
    /// prefab sets another weapon.
    /// </summary>
    None,
    RocketLauncher,
    Laser
}
