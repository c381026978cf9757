/// <summary>
/// Once a second, shows the user's token count on the badge and hides it while tokens are zero or
/// less.
/// </summary>
public class UiSpinWheelRedCount : UiRedCount
{
    protected override void Awake()
    {
        base.Awake();
        InvokeRepeating("UpdateFlappy", 0, 1.0f); 
    }

    void UpdateFlappy()
    {
        var tokens = User.Instance.Tokens;

        if (tokens <= 0)
        {
            Cg.alpha = 0;
        }
        else
        {
            Cg.alpha = 1;
            Count = tokens;   
        }
    }
}
