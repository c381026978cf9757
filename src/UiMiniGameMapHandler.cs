/*
 * Shows one mini-game's level map. Init closes any open help panel and opens it automatically the
 * first time a game is seen. It then fills the logo, title and best score, and colours each level
 * plot by saved progress. It also loads that game's help rules into the scroll panel, places the
 * pet on the current level and wires the play button. Star buttons call SelectLevel to jump the
 * pet to an unlocked level, which the play button then launches. The help panel slides between y
 * 1500 (hidden) and 360 (shown).
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UiMiniGameMapHandler : MonoBehaviour {
    public float EaseAmplitude = 1.0f;
    public float EasePeriode = 1.0f;
    public Image ImageGame;
    public Text TextGame;
    public Text TextScore;

    public PetAnimationHandler PetAnim;

    public Button PlayButton;

    public List<MiniGameLevelView> Plots;
    
    [Header ("Help")]
    public Button HelpButton;
    public GameObject HelpPanel;
    public ScrollRect ScrollPanel;

    public List<GameObject> MinigameHelpRules;
    
    private int _gameId;
    private int _level;
    /// <summary>
    /// True while the help panel is shown; OnHelpRequest and OnCancelHelp keep it in step with the
    /// panel.
    /// </summary>
    private bool m_helpDisplay;

    void Awake ()
    {
        // Starts the help panel at the hidden position used by OnCancelHelp.
        var helpPanelPos = HelpPanel.transform.localPosition;
        helpPanelPos.y = 1500;
        HelpPanel.transform.localPosition = helpPanelPos;
    }

    /// <summary>
    /// Keeps per-game flags in the "MinigameHelp" preference as a semicolon-separated list, where
    /// "0" means already seen. A missing or non-"0" entry means help is needed, and the entry is
    /// then set to "0". Slots added before gameID are filled with "1". With no stored value, the
    /// call for game 0 returns true and saves "0;".
    /// </summary>
    private bool NeedHelp (int gameID)
    {
        var storeAlreadySeenGameValue = PlayerPrefs.GetString ("MinigameHelp");
        var values = storeAlreadySeenGameValue.Split (';');
        bool needHelp = false;
        if (values.Length > gameID)
        {
            needHelp = values[gameID] != "0";
            values[gameID] = "0";
        }
        else
        {
            needHelp = true;
        }

        string newValue = string.Empty;
        for (int i = 0; i < Mathf.Max (gameID + 1, values.Length); i++)
        {
            if (values.Length > i)
            {
                newValue += values[i] + ";";
            }
            else
            {
                newValue += i == gameID ? "0;" : "1;";
            }
        }

        PlayerPrefs.SetString ("MinigameHelp", newValue);
        return needHelp;
    }

    /// <summary>
    /// Plots must hold at least _level + 1 entries, since Plots[_level] is indexed below.
    /// </summary>
    public void Init (int gameId)
    {
        if (m_helpDisplay)
        {
            OnCancelHelp ();
        }

        var needHelp = NeedHelp (gameId);
        if (needHelp)
        {
            // Simulates a click on the help button, so whatever handlers it has run as if the
            // player pressed it.
            HelpButton.onClick.Invoke ();
        }
        
        _gameId = gameId;
        var miniGameView = MiniGameLibrary.Instance.GetMiniGameView (_gameId);
        ImageGame.sprite = miniGameView.LogoTexture;
        TextGame.text = TranslationBase.Instance.GetTranslationFor ("mini_game_" + miniGameView.Id);

        var save = miniGameView.Save;
        TextScore.text = save.BestScore.ToString ();
        _level = save.Level;

        // Plot indexes 4 and 9 are the fifth and tenth levels, which carry a date gate shown while
        // the save does not allow them.
        for (var i = Plots.Count - 1; i >= 0; i--) {
            var plot = Plots[i];

            if (i == 4)
            {
                if (!save.CanDoLevel5 ())
                {
                    plot.ActivateDateText (save.Level5Date);
                }
                else
                {
                    plot.DisactivateDateText ();
                }
            }

            if (i == 9)
            {
                if (!save.CanDoLevel10 ())
                {
                    plot.ActivateDateText (save.Level10Date);
                }
                else
                {
                    plot.DisactivateDateText ();
                }
            }
            
            // Levels below the saved level are finished (green), the saved level is current (red),
            // and later ones are gray with no star and no click handler.
            if (i < _level) {
                if(plot.GiftImage != null) plot.GiftImage.enabled = false;
                plot.LevelImage.color = Color.green;
                plot.StarImage.enabled = true;
                // A per-iteration copy, because the loop variable i is shared by every delegate
                // created in the loop.
                var level = i;
                plot.StarButton.onClick.AddListener (delegate { SelectLevel (level); });
            }
            else if (i == _level) {
                if(plot.GiftImage != null) plot.GiftImage.enabled = true;
                plot.LevelImage.color = Color.red;
                plot.StarImage.enabled = true;
                var level = i;
                plot.StarButton.onClick.AddListener (delegate { SelectLevel (level); });
            }
            else {
                if(plot.GiftImage != null) plot.GiftImage.enabled = true;
                plot.LevelImage.color = Color.gray;
                plot.StarImage.enabled = false;
            }
        }

        // A help rules prefab is loaded only when the list has an entry for this game id.
        if (gameId < MinigameHelpRules.Count)
        {
            var helpGo = Instantiate (MinigameHelpRules[gameId]);
            if (helpGo != null)
            {
                if (ScrollPanel.transform.childCount > 0)
                {
                    // DestroyImmediate removes the old child now, so GetChild(0) below refers to
                    // the new help object; a deferred Destroy would leave the old one at index 0.
                    DestroyImmediate (ScrollPanel.transform.GetChild (0).gameObject);
                }

                helpGo.transform.SetParent (ScrollPanel.transform);
                helpGo.transform.localPosition = new Vector3 (0, -1000, 0);
                helpGo.transform.localScale = Vector3.one;
                ScrollPanel.content = ScrollPanel.transform.GetChild (0).GetComponent<RectTransform>();
            }
        }

        PetAnim.Enabled = true;
        PetAnim.UpdateStaticAnim ();
        PetAnim.ResetStaticAnim ();
        PetAnim.transform.localScale = new Vector3 (1, 1, 1);

        // The pet starts on the plot of the saved level.
        var plotview = Plots[_level];

        PetAnim.transform.position = plotview.PetPathPoint.position;
        PetAnim.transform.localPosition = new Vector3 (PetAnim.transform.localPosition.x, PetAnim.transform.localPosition.y, PetAnim.transform.localPosition.z);
        // Cleared first so repeated Init calls do not stack play handlers. The delegate reads
        // _gameId and _level when clicked, so a level picked with SelectLevel is the one launched.
        PlayButton.onClick.RemoveAllListeners ();
        PlayButton.onClick.AddListener (delegate {
            GameHandler.Instance.SelectMiniGame(_gameId, _level);
        });
    }

    private void SelectLevel (int level)
    {
        var playerSaveLevel = MiniGameLibrary.Instance.GetMiniGameView (_gameId).Save.Level;
        // Ignores the level already selected and any level beyond the saved progress.
        if (level == _level || level > playerSaveLevel){
            return;
        }
        
        _level = level;

        var plotView = Plots[_level];
        // One jump of height 1 lasting 0.25 seconds to the chosen plot's pet point.
        PetAnim.transform.DOJump (plotView.PetPathPoint.position, 1f, 1, 0.25f);
    }

    /// <summary>
    /// Acts as a toggle: a second request closes the panel and drops the back handler registered
    /// when it opened.
    /// </summary>
    public void OnHelpRequest ()
    {
        if (m_helpDisplay)
        {
            GlobalInputManager.Instance.OnBackCancel ();
            OnCancelHelp ();
            return;
        }
        
        m_helpDisplay = true;
        var seq = DOTween.Sequence ();
        // Slides the panel in with an elastic ease tuned by the inspector amplitude and period.
        seq.Append (HelpPanel.transform.DOLocalMoveY (360, 0.4f).SetEase (Ease.OutElastic, EaseAmplitude, EasePeriode));
        seq.Play ();

        // The back action closes the help panel while it is open.
        GlobalInputManager.Instance.OnBack (OnCancelHelp);
    }

    public void OnCancelHelp ()
    {
        m_helpDisplay = false;
        var seq = DOTween.Sequence ();
        // Returns the panel to the hidden y of 1500 set in Awake.
        seq.Append (HelpPanel.transform.DOLocalMoveY (1500, 0.4f));
        seq.Play ();
    }
}
