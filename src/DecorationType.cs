/// <summary>
/// PetDesireManager draws a wish among every value, so each one is a kind of decoration item.
/// </summary>
public enum DecorationType
{
    FLOOR,
    PROP,
    TOP,
    POO,
    BACKGROUND
}
