/// <summary>
/// The sickness states 0 to 3 (PetDataController.GetSickStateId), named after the effect
/// PetAnimation.PlaySick shows for each. The cures use the same order (TreatmentType).
/// </summary>
public enum DiseaseEnum
{
    CARPOULIA = 0,
    AVITAMINOSE = 1,
    ROUGEOLE = 2,
    VARICELLE = 3
}
