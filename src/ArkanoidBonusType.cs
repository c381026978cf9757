/// <summary>
/// Lists six bonus kinds with implicit values starting at zero.
/// </summary>
public enum ArkanoidBonusType
{
    MachineGun,
    Magnet,
    Life,
    MultiBalls,
    Bomb,
    Kama
}
