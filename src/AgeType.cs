/// <summary>
/// Stored as its number (PetData.Age, the collection saves): BABY is 0 and GARDEN, the age of a pet
/// sent to the garden, is 4.
/// </summary>
public enum AgeType
{
    BABY = 0,
    CHILD = 1,
    ADULT = 2,
    MATURE = 3,
    GARDEN = 4
}
