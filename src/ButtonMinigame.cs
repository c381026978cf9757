using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A game button of the mini-game menu, on the Button it drives: logo, title and level labels.
/// </summary>
public class ButtonMinigame : MonoBehaviour
{
    public Image Logo;
    public Text Title;
    public Text Score;

    public void Init (Sprite logo, string title, string score, System.Action onClick)
    {
        Logo.sprite = logo;
        Title.text = title;
        Score.text = score;
        GetComponent<Button> ().onClick.AddListener (delegate { onClick (); });
    }
}
