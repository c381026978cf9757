/// <summary>
/// The evolution a level item pushes (PetDataController.GetEvolutionTypeFromStat). None for items
/// without a stat bonus. Item data reads and writes it by name.
/// </summary>
public enum ItemStatType
{
    None,
    MeasuredBonus,
    BeautyBonus,
    MaliceBonus,
    DirtinessBonus,
    WeightBonus,
    KindnessBonus
}
