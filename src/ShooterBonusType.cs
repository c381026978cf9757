/// <summary>
/// Shooter bonus kinds, numbered 0 to 5 in declaration order.
/// </summary>
public enum ShooterBonusType
{
    Invincincibility,
    Freeze,
    Magnet,
    Shoot,
    Life,
    Satelites
}
