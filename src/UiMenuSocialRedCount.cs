/*
 * Once a second, shows versus requests plus versus results plus friend requests plus (10 − Creeps)
 * on the badge, and hides it when the total is zero or less.
 */
using UnityEngine;

public class UiMenuSocialRedCount : UiRedCount
{
    protected override void Awake()
    {
        base.Awake();
        InvokeRepeating("UpdateFlappy", 0, 1.0f); 
    }

    void UpdateFlappy()
    {
        // For example, Creeps 8 with one friend request gives 3; a hidden badge keeps its last
        // number.
        var count = VersusRequestManager.Instance.Requests().Count
                    + VersusResultManager.Instance.Results().Count
                    + FriendsManager.Instance.Requests().Count 
                    + (10 - User.Instance.Creeps)
                    ;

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
