/// <summary>
/// Describes one pet life stage by its type, duration, maximum weight and scale. Ages holds the
/// four stages as shared static instances in a fixed order. Previous and Next locate this instance
/// by reference in Ages.OrderedAges and return null past either end. GetTotalDuration walks
/// backwards through that order to give the cumulative length up to the end of this stage.
/// </summary>
public class Age
{
    public Age(AgeType ageType, int duration, float maxWeight, float scale)
    {
        _ageType = ageType;
        _duration = duration;
        _maxWeight = maxWeight;
        _scale = scale;
    }

    public AgeType AgeType
    {
        get { return _ageType; }
    }

    public int Duration
    {
        get { return _duration; }
    }

    public float Scale
    {
        get { return _scale; }
    }

    public float MaxWeight
    {
        get { return _maxWeight; }
    }

    public Age Previous()
    {
        var currentIndex = System.Array.IndexOf(Ages.OrderedAges, this);
        return currentIndex == 0 ? null : Ages.OrderedAges[currentIndex - 1];
    }

    public Age Next()
    {
        var currentIndex = System.Array.IndexOf(Ages.OrderedAges, this);
        return currentIndex == Ages.OrderedAges.Length - 1 ? null : Ages.OrderedAges[currentIndex + 1];
    }

    /// <summary>
    /// Sums this stage's duration with every earlier one. For Adult this is 691200 + 518400 +
    /// 172800 = 1382400.
    /// </summary>
    public long GetTotalDuration()
    {
        var totalDuration = _duration; 
        var age = this;
        while (age.Previous() != null)
        {
            age = age.Previous();
            totalDuration += age.Duration;
        }

        return totalDuration;
    }

    private readonly AgeType _ageType;
    private readonly int _duration;
    private readonly float _maxWeight;
    private readonly float _scale;
}

public class Ages
{
    public static Age Baby = new Age(AgeType.BABY, 172800, 5f, 0.7f);
    public static Age Child = new Age(AgeType.CHILD, 518400, 20f, 0.8f);
    public static Age Adult = new Age(AgeType.ADULT, 691200, 30f, 0.9f);
    public static Age Elder = new Age(AgeType.MATURE, 345600, 40f, 1f);

    /// <summary>
    /// The array order Baby, Child, Adult, Elder defines the life sequence. Static initializers run
    /// in textual order, so the four fields are already set when this array is built.
    /// </summary>
    public static Age[] OrderedAges = new Age[] {
        Baby, Child, Adult, Elder
    };
}
