/*
 * Singleton view that shows the score from CommonMiniGameHandler, the remaining seconds and up to
 * three life icons, as WamGameHandler pushes them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/**
  * Class updating the user interface
  */
public class WamUiController : MonoBehaviour
{

    public static WamUiController Instance;

    public Text           LblScore;
    public Text           LblTimer;

    public Image          ImgLife01;
    public Image          ImgLife02;
    public Image          ImgLife03;

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    /// <summary>
    /// Hides all three icons, then shows the first one for each life: 2 lives shows icons 01 and
    /// 02, values above 3 show all three, and 0 or less shows none.
    /// </summary>
    public void UpdateLife(int life)
    {
        ImgLife01.gameObject.SetActive(false);
        ImgLife02.gameObject.SetActive(false);
        ImgLife03.gameObject.SetActive(false);

        if (life > 0)
            ImgLife01.gameObject.SetActive(true);

        if (life > 1)
            ImgLife02.gameObject.SetActive(true);

        if (life > 2)
            ImgLife03.gameObject.SetActive(true);
    }

    public void UpdateScore()
    {
        LblScore.text = CommonMiniGameHandler.Instance.Score.ToString();
    }

    public void UpdateTime(float time)
    {
        TimeSpan t = TimeSpan.FromSeconds(time);
        string clockSec = string.Format("{0:D2}m:{1:D2}s", t.Minutes, t.Seconds);

        // The label shows whole seconds, truncated and padded to two digits, so 5.7 s shows "05".
        LblTimer.text = string.Format("{0:D2}", (int)time);
    }

    // Use this for initialization
	void Start () {
	
	}
	
    // Update is called once per frame
	void Update () {
	
	}
}
