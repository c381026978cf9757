/// <summary>
/// Ids of the pet states that PetDataController keeps in its States list. 0 to 3 are the
/// sicknesses (see DiseaseEnum), 4 the cough, 6 to 8 the growth boosts.
/// </summary>
public static class PetState
{
    public const int Sleeping = 5;
    public const int FROZEN = 9;

    /// <summary>
    /// Set when the pet refuses a meal; an answered desire removes it (PetDesireManager).
    /// </summary>
    public const int RefusingFood = 10;
}
