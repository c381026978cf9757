/*
 * Checks once a second and hides the badge when FriendsManager has no requests, otherwise shows it
 * with the request count.
 */
using UnityEngine;

public class FriendsRedCount : UiRedCount
{
    protected override void Awake()
    {
        base.Awake();
        InvokeRepeating("UpdateFlappy", 0, 1f);
    }

    void UpdateFlappy()
    {
        int count = FriendsManager.Instance.Requests().Count;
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
