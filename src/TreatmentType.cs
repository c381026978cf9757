/// <summary>
/// The four disease cures come first, in the order of the sickness state ids they cure
/// (ItemManager.GetTreatmentForDisease: 0 parasite, 1 solitary, 2 flue, 3 virus).
/// </summary>
public enum TreatmentType
{
    RemoveParasiteDisease,
    RemoveSolitaryDisease,
    RemoveFlueDisease,
    RemoveVirusDisease,
    RemoveCoughDisease,
    FullEnergy,
    FullHealth,
    FullSaciety,
    FullHappiness,
    FullHeal,
    WeightLoss,
    Soap,
    AccelerateGrowth10,
    DecelerateGrowth
}
