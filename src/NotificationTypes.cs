/// <summary>
/// Defines eight integer notification type codes, 0 through 7, plus ALL_TYPES, an array listing
/// every one of them in ascending order.
/// </summary>
public class NotificationTypes
{
    #region Constants
    public const int HUNGRY = 0;
    public const int STARVING = 1;
    public const int HEALTH = 2;
    public const int DEATH = 3;
    public const int ILLNESS = 4;
    public const int SLEEP = 5;
    public const int EVOLUTION = 6;
    public const int YELLING = 7;
    #endregion Constants

    #region Public Properties
    public static readonly int[] ALL_TYPES = {
        HUNGRY,
        STARVING,
        HEALTH,
        DEATH,
        ILLNESS,
        SLEEP,
        EVOLUTION,
        YELLING
    };
    #endregion Public Properties
}
