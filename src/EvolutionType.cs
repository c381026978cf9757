/// <summary>
/// Stored as its number (PetData.EvolutionTypeId, the collection saves). The order is the column
/// order of UiFriendUtils.PetIconFaces: baby, normal, charming, evil, dirty, fat, kind.
/// </summary>
public enum EvolutionType
{
    None = 0,
    Normal = 1,
    Gorgeous = 2,
    Evil = 3,
    Dirty = 4,
    Fat = 5,
    Reflection = 6
}
