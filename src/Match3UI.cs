/*
 * Shows the match-3 score, combo and per-color goals, and holds the counts of destroyed pieces
 * that decide completion. Initialise must run before DestroyColor or GetLevelCompletion, since it
 * builds the five-slot count list and stores the goal. DestroyColor raises one slot and refreshes
 * that color's label, and GetLevelCompletion caps each count at the goal before averaging. Update
 * reads the shared score and the handler's combo every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Match3UI : MonoBehaviour 
{
    /// <summary>
    /// The score is left-padded with zeros to this width, e.g. 42 shows as 00042; longer scores
    /// show in full.
    /// </summary>
    private const int MaxDigits = 5;

    public Text ComboText;

    public Text ScoreText;

    /// <summary>
    /// Taken in Start, before any combo resize changes the font size.
    /// </summary>
    private int _initialFontSize;

    public GameObject ObjectifRoot;
    public UnityEngine.UI.Text BlueGely;
    public UnityEngine.UI.Text GreenGely;
    public UnityEngine.UI.Text YellowGely;
    public UnityEngine.UI.Text RoseGely;
    public UnityEngine.UI.Text RedGely;

	private readonly Color _greyAlphaColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);

    /// <summary>
    /// One counter per color, indexed by casting Match3PieceType to int; GetLevelCompletion reads
    /// slots 0 to 4.
    /// </summary>
    private List<int> m_colorDestroyedCount;
    /// <summary>
    /// Pieces of each color to destroy, e.g. 10 at level 0.
    /// </summary>
    private int m_treshold;

	// Use this for initialization
	void Start ()
    {
        _initialFontSize = ComboText.fontSize;
	}

    public void Initialise(int treshold)
    {
        // Builds a new list, so a second call resets progress; every label shows "0 / goal" in
        // white.
        m_treshold = treshold;
        m_colorDestroyedCount = new List<int>();
        m_colorDestroyedCount.Add(0);
        m_colorDestroyedCount.Add(0);
        m_colorDestroyedCount.Add(0);
        m_colorDestroyedCount.Add(0);
        m_colorDestroyedCount.Add(0);
        SetText(Match3PieceType.BLUE, 0, treshold);
        SetText(Match3PieceType.RED, 0, treshold);
        SetText(Match3PieceType.GREEN, 0, treshold);
        SetText(Match3PieceType.YELLOW, 0, treshold);
        SetText(Match3PieceType.PURPLE, 0, treshold);
    }

    public float GetLevelCompletion()
    {
        // Counts are capped so an excess of one color can't stand in for another; with a goal of
        // 10 and counts 12, 10, 5, 0, 0 the result is (10+10+5)/50 = 0.5.
        float completion = 0;
        //on ajoute max treshold pcq gagner avec un objectif partiellement rempli ne rapporter rien au pet.
        completion+=Mathf.Min(m_colorDestroyedCount[3], m_treshold);
        completion+=Mathf.Min(m_colorDestroyedCount[2], m_treshold);
        completion+=Mathf.Min(m_colorDestroyedCount[1], m_treshold);
        completion+=Mathf.Min(m_colorDestroyedCount[0], m_treshold);
        completion+=Mathf.Min(m_colorDestroyedCount[4], m_treshold);
        return completion/(5*m_treshold);
    }

	private void OnDestroy()
	{
	}

	// Update is called once per frame
	void Update () 
    {
        // Score update
		string score = ((long)CommonMiniGameHandler.Instance.Score).ToString();
        // The score is cast to long before formatting, dropping any fraction.
        ScoreText.text = new string('0', Mathf.Max(0, MaxDigits - score.Length)) + score;

        // Combo text
        int combo = Match3GameHandler.Instance.Combo;
        // A combo of 1 or less hides the label.
        if (combo <= 1)
        {
            ComboText.gameObject.SetActive(false);
        }
        else
        {
            ComboText.gameObject.SetActive(true);

            ComboText.text = "x " + combo;
            // The blue channel falls from 0.6 at combo 2 to 0 at combo 5 and above, turning the
            // label from pale yellow to full yellow.
            float dec = 1f - Mathf.Min(5, combo) / 5f;
            ComboText.color = new Color(1f, 1f, dec);
            // The cast truncates 1 - combo*4/5 toward zero, so the font shrinks by 0, 1, 2 and 3
            // points at combos 2, 3, 4 and 5 or more.
            ComboText.fontSize = _initialFontSize + (int)(1f - Mathf.Min(5, combo) / (float)5 * 4f);
        }
	}

    public void DestroyColor(Match3PieceType Color)
    {
        // Counts keep rising past the goal; only the labels and the completion value cap them.
        m_colorDestroyedCount[(int)Color] += 1;
        SetText(Color, m_colorDestroyedCount[(int)Color], m_treshold);
        return;
    }

    private void SetText(Match3PieceType color, int value, int treshold)
    {
        // A label shows the capped count over the goal and turns green once the count reaches the
        // goal; types outside the five colors change nothing.
        switch (color)
        {
            case Match3PieceType.BLUE:
                BlueGely.text = Mathf.Min(value, treshold)+" / "+treshold;
                BlueGely.color = value < treshold ? Color.white : Color.green;
                break;
            case Match3PieceType.GREEN:
                GreenGely.text = Mathf.Min(value, treshold)+" / "+treshold;
                GreenGely.color = value < treshold ? Color.white : Color.green;
                break;
            case Match3PieceType.RED:
                RedGely.text = Mathf.Min(value, treshold)+" / "+treshold;
                RedGely.color = value < treshold ? Color.white : Color.green;
                break;
            case Match3PieceType.PURPLE:
                RoseGely.text = Mathf.Min(value, treshold)+" / "+treshold;
                RoseGely.color = value < treshold ? Color.white : Color.green;
                break;
            case Match3PieceType.YELLOW:
                YellowGely.text = Mathf.Min(value, treshold)+" / "+treshold;
                YellowGely.color = value < treshold ? Color.white : Color.green;
                break;
        }
    }
}
