/*
 * Lights the pet menu's red dot once a second when the sum of nine sources is above zero: news,
 * tokens, versus requests and results, gift actions, friend requests, achievements, garden
 * missions and (10 − Creeps).
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class UiMenuPetRedNotif : MonoBehaviour 
{
    private CanvasGroup _cg;

    private void Awake()
    {
        _cg = GetComponent<CanvasGroup>();
        _cg.alpha = 0;
        InvokeRepeating("UpdateFlappy", 0, 1.0f); 
    }

    void UpdateFlappy()
    {
        // For example, with everything else at zero and Creeps at 10, the sum is 0 and the dot
        // stays hidden.
        var count = NewsManager.Instance.Unread()
            + User.Instance.Tokens
            + VersusRequestManager.Instance.Requests().Count
            + GiftRequestManager.Instance.GameActions().Count
            + VersusResultManager.Instance.Results().Count
            + FriendsManager.Instance.Requests().Count
            + AchievementManager.Instance.GetCompletedWorldAchievement().Count
            + GardenMissionManager.Instance.FinishCount()
            + (10 - User.Instance.Creeps);
        _cg.alpha = count > 0 ? 1 : 0;
    }
}
