/*
 * Makes the attached button share a fixed link to Facebook, and records a share achievement once
 * the share finishes without being cancelled.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class BtnFacebookShare : MonoBehaviour
{
    private void Awake()
    {
        var button = GetComponent<Button>();
        button.onClick.AddListener(Share);
    }

    private static void Share()
    {
        var url = new System.Uri("http://www.game-site.example");

        FB.ShareLink(url, callback: OnShare);
    }

    private static void OnShare(IShareResult result)
    {
        // A cancelled share records nothing, so only completed shares count.
        if (result.Cancelled)
        {
            return;
        }
        var manager = AchievementManager.Instance;
        // Skips recording when no manager instance is available.
        if (manager != null)
        {
            manager.SetAchievementValue(AchievementEvent.FacebookShare, 1);
        }
    }
}
