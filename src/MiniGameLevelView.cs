using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One level plot on the mini-game map: its images, the star button that selects it, the point the
/// pet stands on, and a text showing how long until a gift level can be played again.
/// </summary>
public class MiniGameLevelView : MonoBehaviour {
    public Image LevelImage;
    public Image StarImage;
    public Image GiftImage;
    public Button StarButton;
    public Transform PetPathPoint;
    public Text DateText;

    /// <summary>
    /// Shows the time left until the given date, as hours and minutes.
    /// </summary>
    public void ActivateDateText (DateTime date)
    {
        var remaining = date - DateTime.Now;
        if (remaining < TimeSpan.Zero)
        {
            remaining = TimeSpan.Zero;
        }
        DateText.text = string.Format ("{0:00}:{1:00}", (int)remaining.TotalHours, remaining.Minutes);
        DateText.gameObject.SetActive (true);
    }

    public void DisactivateDateText ()
    {
        DateText.gameObject.SetActive (false);
    }
}
