/*
 * Once a second, shows how many completed world achievements there are, optionally only those
 * whose difficulty is in StarFilter, and hides the badge when that count is zero.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class UICollectionRedCount : UiRedCount 
{
    public bool Achievement;
    public List<int> StarFilter;

    protected override void Awake()
    {
        base.Awake();
        InvokeRepeating("UpdateFlappy", 0, 1.0f); 
    }

    void UpdateFlappy()
    {
        var achievements = AchievementManager.Instance.GetCompletedWorldAchievement();
        // An empty StarFilter counts every completed achievement; otherwise each int is cast to
        // AchievementDifficulty and only matching achievements are counted.
        var count = StarFilter.Count <= 0 ? achievements.Count : achievements.Count(a => StarFilter.Select(filter => (AchievementDifficulty) filter).ToList().Contains(a.AchievementDifficulty));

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
