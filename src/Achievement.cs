/// <summary>
/// The player's progress on one achievement. Value -1 marks a collected reward. An achievement of a
/// *Distinct event keeps one bit per mini-game id; its MaxValue is the mask of all the bits asked.
/// </summary>
public class Achievement
{
    public int Id;
    public int Value;
    public int MaxValue;
    public int RewardValue;
    public AchievementEvent AchievementEvent;

    public Achievement(AchievementData data)
    {
        Id = data.Id;
        MaxValue = data.MaxValue;
        RewardValue = data.RewardValue;
        AchievementEvent = data.Event;
    }

    public bool IsMask
    {
        get
        {
            return AchievementEvent == AchievementEvent.MiniGameLevel5Distinct
                || AchievementEvent == AchievementEvent.MiniGameLevel10Distinct;
        }
    }

    public void AddToMaskValue(byte bit)
    {
        Value |= 1 << bit;
    }

    public bool IsComplete()
    {
        return Value >= MaxValue;
    }

    public bool IsCollected()
    {
        return Value == -1;
    }

    /// <summary>
    /// Complete, or its reward already collected.
    /// </summary>
    public bool IsFinished()
    {
        return IsComplete() || IsCollected();
    }
}
