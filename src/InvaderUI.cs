/*
 * Keeps the score and life display in sync with the shared game handlers. Update writes the
 * zero-padded score once the pet exists and has started. Life icons are tinted through
 * OnLifeChanged, subscribed in Start and unsubscribed in OnDestroy. The combo label is hidden
 * while the combo value stays at one.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InvaderUI : MonoBehaviour {
    public Text ScoreText;
    public Text ComboText;

    public Image Life1Image;
    public Image Life2Image;
    public Image Life3Image;
    public Image Life4Image;
    private readonly Color _greyAlphaColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);

    private int _initialFontSize;
    private const int MaxDigits = 5;

    private void Start ()
    {
		_initialFontSize = ComboText.fontSize;
		InvaderGameHandler.Instance.OnLifeChanged += OnLifeChange;
    }

    private void OnDestroy()
    {
        // Unsubscribing stops the handler from calling into this destroyed UI.
        InvaderGameHandler.Instance.OnLifeChanged -= OnLifeChange;
    }

    private void Update()
    {
        if (InvaderPet.Instance == null || !InvaderPet.Instance.Started)
        {
            return;
        }
        var txt = CommonMiniGameHandler.Instance.Score.ToString();
        // The score is padded to five digits: 42 becomes "00042". Max clamps the padding at zero,
        // so longer scores show in full.
        ScoreText.text = new string('0', Mathf.Max(0, MaxDigits - txt.Length)) + txt;

        int combo = 1;
        if( combo > 1)
        {
            ComboText.text = "x " + combo;
            float t = 1 - (Mathf.Min((int)5, combo) / 5f);
            ComboText.color = new Color(1f, 1f, t);
            ComboText.fontSize = _initialFontSize + (int)(1f - (Mathf.Min((int)5, combo) / 5f) * 4);
        }
        else
        {
            ComboText.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Each icon greys out once life is at or below its index. For example, life 2 leaves icons 1
    /// and 2 white and makes icons 3 and 4 translucent grey.
    /// </summary>
    public void OnLifeChange(short life)
    {
        Life1Image.color = life <= 0 ? _greyAlphaColor : Color.white;
        Life2Image.color = life <= 1 ? _greyAlphaColor : Color.white;
        Life3Image.color = life <= 2 ? _greyAlphaColor : Color.white;
        Life4Image.color = life <= 3 ? _greyAlphaColor : Color.white;
    }
}
