/// <summary>
/// One evolution of a pet: an age and an evolution type, with the pace of its gauges (seconds
/// per point) and the factors applied to what it eats, plays and catches. Read by
/// EvolutionManager from Resources/Evolutions.
/// </summary>
public class LocalEvolution
{
    public AgeType AgeType;
    public EvolutionType EvolutionType;
    /// <summary>Suffix of the animation name; empty for the baby.</summary>
    public string AnimName;

    public float HappinessDelay;
    public float HungrinessDelay;
    public float EnergyDelay;
    public float DefecateDelay;
    /// <summary>Seconds for an illness to cost 1 health.</summary>
    public float IllnessDelay;

    public float IllnessFactor;
    public float EatHappinessFactor;
    public float EatHungrinessFactor;
    public float PlayDirtinessFactor;

    /// <summary>
    /// The life stage of this evolution. Garden pets keep the last stage.
    /// </summary>
    public Age GetAge()
    {
        switch (AgeType)
        {
            case AgeType.BABY:
                return Ages.Baby;
            case AgeType.CHILD:
                return Ages.Child;
            case AgeType.ADULT:
                return Ages.Adult;
            default:
                return Ages.Elder;
        }
    }
}
