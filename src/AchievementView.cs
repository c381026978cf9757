using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One achievement as the menus and notices show it: its description, one star per difficulty
/// step and its progress. Init with no difficulty takes it from the achievement's data.
/// </summary>
public class AchievementView : MonoBehaviour
{
    public Text Description;
    public Image ProgressBar;
    public Text ProgressionText;
    /// <summary>Star i shows for difficulties of i and above.</summary>
    public List<GameObject> Stars = new List<GameObject>();

    public int AchievementId { get; private set; }

    public void Init(int achievementId, int difficulty = -1)
    {
        AchievementId = achievementId;
        AchievementData data = AchievementManager.Instance.GetAchievementData(achievementId);
        Achievement achievement = AchievementManager.Instance.GetAchievement(achievementId);
        if (data == null || achievement == null)
            return;

        if (difficulty < 0)
            difficulty = (int)data.AchievementDifficulty;
        for (int i = 0; i < Stars.Count; i++)
            Stars[i].SetActive(i <= difficulty);

        // The text is "ACHIEVEMENT_<id>" with the threshold as its argument.
        Description.text = TranslationBase.Instance.GetTranslationFor("ACHIEVEMENT_" + achievementId, data.MaxValue);

        // A collected reward (-1) shows full.
        int value = achievement.IsCollected() ? data.MaxValue : Mathf.Min(achievement.Value, data.MaxValue);
        ProgressBar.fillAmount = (float)value / data.MaxValue;
        ProgressionText.text = value + " / " + data.MaxValue;
    }
}
