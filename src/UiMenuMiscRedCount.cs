/*
 * Once a second, shows the sum of unread news, spin tokens, gift actions, completed world
 * achievements and finished garden missions on the badge, and hides it when the sum is zero or
 * less.
 */
using UnityEngine;

public class UiMenuMiscRedCount : UiRedCount
{
    protected override void Awake()
    {
        base.Awake();
        InvokeRepeating("UpdateFlappy", 0, 1.0f); 
    }

    void UpdateFlappy()
    {
        // For example, 2 unread news plus 1 token gives 3; Count is written only when the sum is
        // positive.
        var count = NewsManager.Instance.Unread()
                    + User.Instance.Tokens
                    + GiftRequestManager.Instance.GameActions().Count
                    + AchievementManager.Instance.GetCompletedWorldAchievement().Count
                    + GardenMissionManager.Instance.FinishCount();

        if (count <= 0)
        {
            Cg.alpha = 0;
        }
        else
        {
            Cg.alpha = 1;
            Count = count;   
        }
    }
}
