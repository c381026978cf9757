public enum InvaderBonusType
{
    Invicibility,
    Speed,
    RocketLauncher,
    Laser,
    Life
}
