/*
 * Updates the shooter HUD. Each frame it shows the score truncated to a whole number and passes
 * the combo to ComboRoot. On each pet life change it greys out the life icons above the remaining
 * count.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShooterUI : MonoBehaviour {
    private const int MaxDigits = 8;

    public ShooterComboRoot ComboRoot;
    public Image Life1Image;
    public Image Life2Image;
    public Image Life3Image;
    public Image Life4Image;
    public Text ScoreText;

    private readonly Color _greyAlphaColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);

    void Start()
    {
        ShooterPet.Instance.OnLifeChanged += OnLifeChange;
    }

    void OnDestroy()
    {
        ShooterPet.Instance.OnLifeChanged -= OnLifeChange;
    }

    void Update() {
        if (ShooterPet.Instance == null) 
        {
            return;
        }

        ScoreText.text = ((long)CommonMiniGameHandler.Instance.Score).ToString();
        ComboRoot.Advance(ShooterGameHandler.Instance.Combo);
    }

    public void OnLifeChange(short oldLife, short life)
    {
        // With life 2, icons 1 and 2 stay white and icons 3 and 4 turn grey, while a life of 0 or
        // less greys all four.
        Life1Image.color = life <= 0 ? _greyAlphaColor : Color.white;
        Life2Image.color = life <= 1 ? _greyAlphaColor : Color.white;
        Life3Image.color = life <= 2 ? _greyAlphaColor : Color.white;
        Life4Image.color = life <= 3 ? _greyAlphaColor : Color.white;
    }
}
