/*
 * Lights a red dot, without a number, when unread news, tokens, gift actions, completed world
 * achievements and finished garden missions sum above zero, checked once per second.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class UiMenuSocialRedNotif : MonoBehaviour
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
        var count = NewsManager.Instance.Unread()
                    + User.Instance.Tokens
                    + GiftRequestManager.Instance.GameActions().Count
                    + AchievementManager.Instance.GetCompletedWorldAchievement().Count
                    + GardenMissionManager.Instance.FinishCount()
                    ;
        _cg.alpha = count > 0 ? 1 : 0;
    }
}
