/*
 * Runs the results screen shown after a mini-game ends, in solo or versus mode, and applies its
 * effects before returning to the main scene. Start computes the pet stat changes and the best
 * score, then grants solo rewards or sends the versus request or result, rotates achievements, and
 * saves. It then starts PlayFeedbacks, which chains the cup, score, stat, achievement, kamas and
 * gift animations in that order, each coroutine waiting for the one before. A tap detected in
 * Update sets _tapping and _skipAnimation, which the running coroutines check to jump to final
 * values or shorten their tweens. The stat changes and the rate prompt are stored in
 * GameHandler.ActionAtStart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pelnerix.OMG.Audio;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using DG.Tweening;
using IO.Swagger.Client;
using UnityEngine;
using UnityEngine.UI;

public class MiniGameEndDialogController : MonoBehaviour
{
    /// <summary>
    /// Its GemsText and KamaText must hold plain integers, because PlayMoneyText parses them with
    /// int.Parse.
    /// </summary>
    public UiMoneyController UiMoneyController;
    public Canvas ChildCanvas;
    [Header("Score and Kamas")]
    public Text ScoreText;
    public Text BestScoreText;
    public Text KamasGainText;
    public CanvasGroup MiniGameScoreFeedback;
    public RectTransform ScoreAndCupPanel;
    public PetAnimationHandler PetAnim;
    public GameObject KamaChestPanel;
    public CanvasGroup GiftCanvasGroup;
    public CanvasGroup ShareCanvas;
    public Button ShareButton;
    public CanvasGroup CloseCanvas;
    public Button CloseButton;
    public Image ChestImage;
    public Image GiftImage;
    public Image KamasPurseImage;
    public Image GemsImage;
    public Image TokenImage;

    [Header("Characs")]
    public GameObject CharacsPanel;
    public CanvasGroup HappinessCanvasGroup;
    public CanvasGroup EnergyCanvasGroup;
    public CanvasGroup CaloriesCanvasGroup;
    public Text TextHapiness;
    public Text TextEnergy;
    public Text TextWeight;

    [Header("Achievements")]
    public RectTransform AchievementsPanel;
    public AchievementView AchievementView1;
    public AchievementView AchievementView2;
    public AchievementView AchievementView3;
    public Image BgImage;

    [Header("Cup")]
    public RectTransform VictoryPanel;
    public RectTransform DefeatPanel;
    public Image CupBgImage;

    /// <summary>
    /// Coins, Score, LevelCompletion and Win are read in Start, so they must hold this run's values
    /// before Start runs.
    /// </summary>
    [HideInInspector]
    public long Coins;

    [HideInInspector]
    public long Score;

    /// <summary>
    /// Multiplier for the stat gains computed in Start: with a max of 20 happiness and 0.75 here,
    /// the gain is (int)15.0 = 15, and the int cast truncates fractions.
    /// </summary>
    [HideInInspector]
    public float LevelCompletion;

    /// <summary>
    /// Width the score text is zero-padded to: 12345 is shown as "00012345".
    /// </summary>
    private const int MaxDigits = 8;
    
    /// <summary>
    /// Achievement rewards counted up during the achievement animation, shown on top of Coins in
    /// KamasGainText.
    /// </summary>
    private long _tmpCoins;
    
    [HideInInspector]
    public bool Win;
    private int _happinessCount;
    private int _energyCount;
    private int _weightCount;
    /// <summary>
    /// The four counts are set once in Start, then shown by InitFeedbacks and applied by
    /// UpdatePetCharacs.
    /// </summary>
    private int _dirtinessCount;

    public Action OnTap;

    /// <summary>
    /// Tap handlers run at most once: Update invokes the delegate on a tap and then clears it, and
    /// several coroutines also set it to null to drop handlers that are no longer wanted.
    /// </summary>
    private event Action _onTap = delegate { };

    /// <summary>
    /// Set by Update on a tap and cleared by the loop that consumes it, so one tap ends only the
    /// animation loop running at that moment.
    /// </summary>
    private bool _tapping;

    public Sprite GemMoneySprite;
    public Sprite KamaMoneySprite;
    public Sprite ChestOpenSprite;

    private int _currentLevel;
    /// <summary>
    /// Maps each achievement id in the save to the id that replaces it, or -1 when it was not
    /// completed and stays; stays empty in versus mode.
    /// </summary>
    private readonly Dictionary<int, int> _newAchievements = new Dictionary<int, int>();

    private bool _bestScore;
    private Vector2 _achievementAnchoredPosition;
    
    /// <summary>
    /// -1 means idle; any other value is counted down in Update and then arms a tap handler.
    /// </summary>
    private float _currentWaitDuration = -1;

    /// <summary>
    /// Chosen by PlayCupFeedback and moved again by PlayKamasAndScoreFeedbacks, so the cup step
    /// must run first.
    /// </summary>
    private RectTransform _cupPanel;

    [SerializeField]
    private GameObject feuArtifice;

    [SerializeField]
    private GameObject gainFX;
    [SerializeField]
    private GameObject lossFX;
    
    [Header("FX")]
    [SerializeField]
    private ParticleSystem kamaFX;
    [SerializeField]
    private ParticleSystem gemFX;
    
    private FMOD.Studio.EventInstance _fireWorksSound;
    private FMOD.Studio.EventInstance _coinsSound;

    /// <summary>
    /// Once set by a tap, it stays true for all later steps, which then use their short durations.
    /// </summary>
    private bool _skipAnimation;

    /// <summary>
    /// Captured before InitSoloReward changes the save; PlayFeedbacks reuses these captured values
    /// when deciding whether to show the gift.
    /// </summary>
    private bool _canDoLevel5;
    private bool _canDoLevel10;

    private void Start ()
    {
        ShareCanvas.alpha = 0;
        CloseCanvas.alpha = 0;

        // Stops the fireworks and coin-loop sounds before loading the main scene, so they do not
        // keep playing past this screen.
        CloseButton.onClick.AddListener(() =>
        {
            AudioManager s = AudioManager.Get();

            if (_fireWorksSound != null)
                s.StopSnapshot(_fireWorksSound);
            
            if (_coinsSound != null)
                s.StopSnapshot(_coinsSound);
            
            SceneHandler.Load("Scenes/main");
        });

        ChildCanvas.sortingLayerName = "FrontUI";

        Debug.Log("Mini game end");
        PetDataController petDataController = GameHandler.Instance.PetDataController;
        int gameId = GameHandler.Instance.CurrentMiniGameId;
        MiniGameView miniGameView = MiniGameLibrary.Instance.GetMiniGameView(gameId);

        // A score equal to the saved best is not a new best; only a strictly higher score replaces
        // it.
        _bestScore = Score > miniGameView.Save.BestScore;
        
        if (_bestScore)
        {
            miniGameView.Save.BestScore = Score;
        }

        _currentLevel = miniGameView.Save.Level;

        // These counts must be computed before InitFeedbacks, which writes them into the stat
        // texts.
        _happinessCount = (int) (PetSettingsHandler.Instance.PetSettings.MiniGameHappinessMaxCount * LevelCompletion);
        _energyCount = (int) (PetSettingsHandler.Instance.PetSettings.MiniGameEnergyMaxCount * LevelCompletion);
        _weightCount = (int) (PetSettingsHandler.Instance.PetSettings.MiniGameCaloriesMaxCount * LevelCompletion);
        _dirtinessCount = (int) (PetSettingsHandler.Instance.PetSettings.DIRTINESS_WITH_PLAY * LevelCompletion *
                                 petDataController.CurrentLocalEvolution.PlayDirtinessFactor);

        InitFeedbacks();

        _canDoLevel5 = miniGameView.Save.CanDoLevel5();
        _canDoLevel10 = miniGameView.Save.CanDoLevel10();
        MiniGameVersusInfo versusInfo = GameHandler.Instance.MiniGameVersusInfo;
        // No versus info means a solo game; otherwise RequestedAccount means this run creates a
        // challenge and RequestToBeat means it answers one. If both are null, neither reward nor
        // network call happens.
        if (versusInfo == null)
        {
            InitSoloReward(miniGameView);
        }
        else if (versusInfo.RequestedAccount != null) // A new demand creation request
        {
            SendVersusRequest(miniGameView, versusInfo.RequestedAccount);
        }
        else if (versusInfo.RequestToBeat != null) // An attack response
        {
            SendVersusResult(versusInfo.RequestToBeat);
        }

        // Calling an iterator method only builds the iterator; none of its body runs here. Win is
        // captured as the value it has at this point.
        GameHandler.Instance.ActionAtStart = PlayMainSceneFeedbacks(Win);

        if (versusInfo == null)
        {
            // Iterating a copy keeps the loop independent of any change PickAndSetNewAchievement
            // makes to the save's list. CopyTo needs the list to have at most three entries.
            int[] copyAchievements = new int[3];
            miniGameView.Save.CurrentAchievements.CopyTo(copyAchievements);
            foreach (int achId in copyAchievements)
            {
                Achievement achievement = AchievementManager.Instance.GetActiveAchievement(achId);
                if (achievement == null)
                {
                    Debug.LogError("Achievement not active detected = " + achId);
                    continue;
                }
                // Each active achievement is entered with -1 first, so PlayOneAchievementFeedback
                // finds an entry even when nothing replaces it.
                _newAchievements.Add(achId, -1);
            
                if (!achievement.IsComplete())
                    continue;
                // A completed achievement is reset, deactivated and replaced; its new id is
                // recorded so the animation can swap the view to it.
                AchievementManager.Instance.ResetAchievement(achId);
                AchievementManager.Instance.DisactivateAchievement(achId);
                int newAchievementId = miniGameView.PickAndSetNewAchievement(achId);
                _newAchievements[achId] = newAchievementId;
            }
        }
        else
        {
            AchievementManager.Instance.UpdateAchievementValue(AchievementEvent.Versus);
        }
        Debug.Log("Achievements cunt = "+_newAchievements.Count);
        // Saved after the rewards and achievement changes above, so the save includes them.
        User.Instance.SaveMiniGames();
        SaveManager.Instance.SavePet();

        if (versusInfo == null)
        {
            SendSoloEvent();
        }
        
        //Cup
        StartCoroutine(PlayFeedbacks());
    }
    
    /// <summary>
    /// Reports a solo run to analytics. Score and Coins are cast from long to int for the event.
    /// </summary>
    private void SendSoloEvent()
    {
        DataAnalyzeManager dataAnalyzeManager = DataAnalyzeManager.Instance;
        MiniGameEnd miniGameEndEvent = new MiniGameEnd();
        miniGameEndEvent.Game = GameHandler.Instance.CurrentMiniGameId;
        miniGameEndEvent.Level = _currentLevel;
        miniGameEndEvent.Completion = LevelCompletion;
        miniGameEndEvent.Score = (int)Score;
        miniGameEndEvent.Kamas = (int)Coins;
        miniGameEndEvent.BonusCount = -1;

        dataAnalyzeManager.Send(miniGameEndEvent);
    }
    
    private void SendVersusRequest(MiniGameView view, string accountTo)
    {
        // Nothing is sent until Call() at the end; the success and error callbacks are attached
        // first.
        DofusPetsApi.Instance.VersusRequestCreate(accountTo, view.Id, Score, Coins)
            .OnSuccess(request =>
            {
                Debug.Log("Versus request " + request.Uid + " sent to " + accountTo);
                
                // The analytics event needs the opponent's numeric id, so it is sent only once the
                // credential lookup returns; a missing id is sent as 0.
                NetCache.Instance.Credential(request.AccountTo, (credential) =>
                {
                    DataAnalyzeManager dataAnalyzeManager = DataAnalyzeManager.Instance;
                    VersusStart evt = new VersusStart();
                    evt.Request = request.Uid;
                    evt.Game = request.GameId ?? 0;
                    evt.AccountTo = credential.Pelnerix ?? 0;
                    dataAnalyzeManager.Send(evt);
                });
            }).OnError(delegate(ApiException exception)
            {
                // On failure a message box shows the translated error with the API error code
                // appended, e.g. "... (500)".
                Debug.LogWarning("Unable to send versus request : " + exception.ErrorCode);
                UiMessageBoxController messageBox = MessageBox2.Instance.Create();
                messageBox.Message.text = TranslationBase.Instance.GetTranslationFor("VersusSentError") + " (" + exception.ErrorCode + ")";
                messageBox.SetDefaultButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("OK"));
                messageBox.ScrollIn();
            }).Call();
    }
    
    private void SendVersusResult(VersusRequest request)
    {
        DofusPetsApi.Instance.VersusResultCreate(request.Uid, Score, Coins)
            .OnSuccess(delegate()
            {
                Debug.Log("Versus result created");
                NetCache.Instance.Credential(request.AccountFrom , (credential) =>
                {
                    // A missing opponent score counts as a loss, and a tie is also a loss because
                    // the comparison is strict.
                    bool win = request.Score != null && CommonMiniGameHandler.Instance.Score > request.Score;
                    long idPlayer = credential.Pelnerix ?? 0;
                    long idMyPlayer = PelnerixAccount.Instance.Id();
                    long otherScore = request.Score ?? 0;
                    long mySscore = Score;
                    DataAnalyzeManager dataAnalyzeManager = DataAnalyzeManager.Instance;
                    VersusResultEvent versusResultEvt = new VersusResultEvent();
                    versusResultEvt.Request = request.Uid;
                    versusResultEvt.Game = request.GameId ?? 0;
                    versusResultEvt.AccountWin = win ? idMyPlayer : idPlayer;
                    versusResultEvt.AccountLose = win ? idPlayer : idMyPlayer;
                    versusResultEvt.ScoreWin = win ? mySscore : otherScore;
                    versusResultEvt.ScoreLose = win ? otherScore : mySscore;
                    // The kamas amounts in this event are fixed values, not read from the rewards
                    // granted here.
                    versusResultEvt.KamaWin = 100;
                    versusResultEvt.KamaLose = 25;
                    dataAnalyzeManager.Send(versusResultEvt);
                });
                // The answered request is removed from the pending list only on success; after an
                // error it stays in the list.
                VersusRequestManager.Instance.Requests().Remove(request);
            }).OnError(delegate (ApiException exception)
            {
                Debug.LogWarning("Unable to send versus result : " + exception.ErrorCode);
                UiMessageBoxController messageBox = MessageBox2.Instance.Create();
                messageBox.Message.text = TranslationBase.Instance.GetTranslationFor("VersusResultSentError") + " (" + exception.ErrorCode + ")";
                messageBox.SetDefaultButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("OK"));
                messageBox.ScrollIn();
            }).Call();
    }
    
    /// <summary>
    /// Grants solo rewards straight to the user. Progress only counts when the level played equals
    /// the saved level, so replaying an earlier level gives no level-up or level rewards.
    /// </summary>
    private void InitSoloReward(MiniGameView miniGameView)
    {
        MiniGameSave miniGameSave = miniGameView.Save;
        if (Win)
        {
            if (GameHandler.Instance.MiniGameLevel == _currentLevel)
            {
                miniGameSave.Level++;
                // With MaxMiniGameLevels 10, finishing level 4 reaches the half mark (5): the
                // level-5 achievements are set, and if allowed the user gets 100 gold and 1 token
                // and Level5Date moves one day ahead.
                if ((GameHandler.Instance.MiniGameLevel + 1) ==
                    (PetSettingsHandler.Instance.PetSettings.MaxMiniGameLevels / 2))
                {
                    AchievementManager.Instance.SetAchievementValue(AchievementEvent.MiniGameLevel5, 1);
                    AchievementManager.Instance.UpdateAchievementValue(AchievementEvent.MiniGameLevel5Distinct,
                        miniGameView.Id);
                    if (_canDoLevel5)
                    {
                        miniGameSave.Level5Date = DateTime.Now.AddDays(1);
                        User.Instance.Gold += 100;
                        User.Instance.Tokens += 1;
                    }
                }
                else if (GameHandler.Instance.MiniGameLevel + 1 == PetSettingsHandler.Instance.PetSettings.MaxMiniGameLevels)
                {
                    AchievementManager.Instance.SetAchievementValue(AchievementEvent.MiniGameLevel10, 1);
                    AchievementManager.Instance.UpdateAchievementValue(AchievementEvent.MiniGameLevel10Distinct, miniGameView.Id);
                    miniGameSave.Level = 0;
                    if (_canDoLevel10)
                    {
                        miniGameSave.Level10Date = DateTime.Now.AddDays(1);
                        User.Instance.Gems += 5;
                        User.Instance.Tokens += 1;
                    }
                }
            }
        }

        // Rewards of every completed achievement are added to the kamas earned: Coins 40 with
        // completed rewards of 50 and 20 adds 110 gold.
        int achivGold = 0;
        miniGameSave.CurrentAchievements.ForEach(id =>
        {
            Achievement achievement = AchievementManager.Instance.GetAchievement(id);
            if (achievement.IsComplete())
            {
                achivGold += (int)achievement.RewardValue;
            }
            // An analytics event is sent for every achievement in the save, complete or not, with
            // completion as Value / MaxValue.
            DataAnalyzeManager dataAnalyzeManager = DataAnalyzeManager.Instance;
            MiniGameAchievement miniGameAchievementEvent = new MiniGameAchievement();
            miniGameAchievementEvent.Game = GameHandler.Instance.CurrentMiniGameId;
            miniGameAchievementEvent.Achievement = achievement.Id;
            miniGameAchievementEvent.Completion = ((float)achievement.Value) / achievement.MaxValue;

            dataAnalyzeManager.Send(miniGameAchievementEvent);
        });
        
        // This runs whether or not the game was won; only the level rewards above depend on Win.
        User.Instance.Gold += (int)Coins + achivGold;
    }
    
    /// <summary>
    /// Runs the result animations one after another; each yield return StartCoroutine waits until
    /// that step has finished.
    /// </summary>
    private IEnumerator PlayFeedbacks()
    {
        yield return StartCoroutine(PlayCupFeedback());
        yield return StartCoroutine(PlayKamasAndScoreFeedbacks());
        yield return StartCoroutine(PlayCharacFeedbacks());
        // The three achievement views need three entries: versus fills none, a short save fewer.
        if (_newAchievements.Count > 2)
            yield return StartCoroutine(PlayAchievementsFeedbacks());
        yield return StartCoroutine(PlayKamasFeedbacks());

        // The gift step mirrors the level checks in InitSoloReward and uses the eligibility
        // captured in Start.
        if (Win && GameHandler.Instance.MiniGameVersusInfo == null)
        {
            int currentMiniGameSave = GameHandler.Instance.CurrentMiniGameId;
            MiniGameView miniGameView = MiniGameLibrary.Instance.GetMiniGameView(currentMiniGameSave);
            bool level10     = (GameHandler.Instance.MiniGameLevel + 1) == PetSettingsHandler.Instance.PetSettings.MaxMiniGameLevels;
            // At the half mark the saved level must also equal MaxMiniGameLevels / 2, which holds
            // only after InitSoloReward has incremented it.
            bool level5      = ((GameHandler.Instance.MiniGameLevel + 1) == (PetSettingsHandler.Instance.PetSettings.MaxMiniGameLevels / 2) && miniGameView.Save.Level == (PetSettingsHandler.Instance.PetSettings.MaxMiniGameLevels / 2));
            Debug.Log(miniGameView.Save.Level + " : " + GameHandler.Instance.MiniGameLevel);
            if (GameHandler.Instance.MiniGameLevel == _currentLevel &&
                ((level10 && _canDoLevel10) || (level5 && _canDoLevel5)))
            {
                yield return StartCoroutine(PlayGiftFeedbacks());
            }
        }
        
        // Share and close fade in only after every step has finished; their groups start at alpha
        // 0 in Start.
        ShareCanvas.DOFade(1, 0.25f);
        CloseCanvas.DOFade(1, 0.25f);
    }

    private void OnDestroy()
    {
        // Runs when this screen is destroyed, for example by the scene load in the close button
        // handler.
        AchievementManager.Instance.ClearHistory();
    }

    /// <summary>
    /// Sets the starting state for the animations: hidden groups, zero kamas, stat texts, and the
    /// achievement panel placed at y = -30 with a top pivot.
    /// </summary>
    private void InitFeedbacks()
    {
        if (GameHandler.Instance.MiniGameVersusInfo != null)
        {
            KamaChestPanel.SetActive(false);
        }
        
        KamasGainText.text = 0 + " K";
        // These texts hold the totals from before InitSoloReward adds rewards, since Start calls
        // this first, so the later count-up ends on the new totals.
        UiMoneyController.GemsText.text = User.Instance.Gems.ToString();
        UiMoneyController.KamaText.text = User.Instance.Gold.ToString();
        UiMoneyController.GetComponent<CanvasGroup>().alpha = 0;
        GiftCanvasGroup.alpha = 0;
        HappinessCanvasGroup.alpha = 0;
        EnergyCanvasGroup.alpha = 0;
        CaloriesCanvasGroup.alpha = 0;
        MiniGameScoreFeedback.alpha = 0;
        BgImage.color = new Color(1,1,1,0);
        
        TextHapiness.text = "+" + _happinessCount;
        // The energy text adds MiniGameDefaultEnergyCount to the scaled count: 6 plus a default of
        // 4 shows "-10".
        TextEnergy.text = "-" + (_energyCount +
                           PetSettingsHandler.Instance.PetSettings.MiniGameDefaultEnergyCount);
        TextWeight.text = "-" + _weightCount;
        
        PetAnim.Enabled = true;
        PetAnim.UpdateStaticAnim();
        PetAnim.ResetStaticAnim();
        PetAnim.SetAlpha(0);
        AchievementsPanel.SetPivot(new Vector2(0.5f, 1));
        _achievementAnchoredPosition = AchievementsPanel.anchoredPosition;
        AchievementsPanel.anchoredPosition = new Vector2(_achievementAnchoredPosition.x, -30);
    }

    /// <summary>
    /// Shows the victory or defeat cup. In a versus answer the outcome comes from comparing scores,
    /// as in SendVersusResult; otherwise it comes from Win.
    /// </summary>
    private IEnumerator PlayCupFeedback()
    {
        StartCoroutine(AudioManager.Get().NotifyStateEnter("Stop"));
        
        MiniGameVersusInfo versus = GameHandler.Instance.MiniGameVersusInfo;
        VersusRequest request = versus == null ? null : versus.RequestToBeat;
        bool win = versus == null || request == null
            ? Win
            : (request.Score != null && CommonMiniGameHandler.Instance.Score > request.Score);
        if (win)
        {
            AudioManager.Play("event:/MUS/Jingle_Win");
            _cupPanel = VictoryPanel;
        }
        else
        {
            AudioManager.Play("event:/MUS/Jingle_Loose");
            _cupPanel = DefeatPanel;
        }

        _cupPanel.gameObject.SetActive(true);
        // This 2.5 s pause is not shortened by _skipAnimation.
        yield return new WaitForSeconds(2.5f);

        float tweenDuration = _skipAnimation ? 0.01f : 0.5f;
        _cupPanel.DOAnchorPos(new Vector2(0, 250), tweenDuration);
        _cupPanel.DOScale(1, tweenDuration);
        yield return new WaitForSeconds(tweenDuration);

        // Only a win goes on to enable feuArtifice and start the fireworks sound, which the close
        // button stops.
        if (!win)
            yield break;
        
        feuArtifice.SetActive(true);

        _fireWorksSound = AudioManager.Play("event:/GUI/GUI_Fireworks");
    }
    
    /// <summary>
    /// Counts the score, and in solo mode the kamas, up from 0 over half a second per score digit:
    /// 12345 has 5 digits, so 2.5 s.
    /// </summary>
    private IEnumerator PlayKamasAndScoreFeedbacks()
    {
        DOTween.To(()=> PetAnim.GetAlpha(), (a) => PetAnim.SetAlpha(a), 1, 0.5f);
        
        float tweenDuration = _skipAnimation ? 0.01f : 0.5f;
        
        MiniGameScoreFeedback.DOFade(1, tweenDuration);
        BgImage.DOFade(1, tweenDuration);
        CupBgImage.DOFade(0, tweenDuration);
        CupBgImage.raycastTarget = false;
        UiMoneyController.GetComponent<CanvasGroup>().DOFade(1, tweenDuration + 0.25f);
        float duration = Score.ToString().Length / 2f;
        // The loop advances by the frame time each frame; a tap or skip writes the final padded
        // score at once and consumes the tap.
        for(float timer = 0; timer < duration; timer += Time.deltaTime) 
        {
            if (_tapping || _skipAnimation)
            {
                ScoreText.text =  new string('0', MaxDigits - Score.ToString().Length) + Score;
                _tapping = false;
                break;
            }
            float barValue = timer / duration;
            string baseText = ((int) Mathf.Lerp(0, Score, barValue)).ToString();
            ScoreText.text = new string('0',  MaxDigits - baseText.Length) + baseText;
            if (GameHandler.Instance.MiniGameVersusInfo == null)
            {
                string kamas = ((int) Mathf.Lerp(0, Coins, barValue)).ToString();
                KamasGainText.text = kamas + " K";
            }
            yield return null;
        }
        
        ScoreText.text =  new string('0', MaxDigits - Score.ToString().Length) + Score;
        // In versus mode the kamas text is left at "0 K"; its chest panel was hidden in
        // InitFeedbacks.
        if (GameHandler.Instance.MiniGameVersusInfo == null)
        {
            KamasGainText.text = Coins + " K";
        }
        // A new best score adds a 0.5 s punch before the panels move up 25 units and the cup
        // shrinks to 0.9.
        if (_bestScore)
        {
            BestScoreText.gameObject.SetActive(true);
            BestScoreText.transform.DOPunchScale(Vector3.one * 0.1f, 0.5f, 10, 1);   
            yield return new WaitForSeconds(0.5f);
        }
        yield return new WaitForSeconds(0.1f);
        RectTransform scorePanelt = MiniGameScoreFeedback.GetComponent<RectTransform>();
        scorePanelt.DOScale(1, tweenDuration);
        scorePanelt.DOAnchorPos(new Vector2(0, scorePanelt.anchoredPosition.y + 25) , tweenDuration);   
        
        _cupPanel.DOScale(0.9f, 0.5f);
        _cupPanel.DOAnchorPos(new Vector2(0f, _cupPanel.anchoredPosition.y + 25) , tweenDuration);
        yield return new WaitForSeconds(tweenDuration + 0.1f);
    }

    private IEnumerator PlayCharacFeedbacks()
    {
        // Drops every pending tap handler, so a tap during this step only sets _tapping and
        // _skipAnimation.
        _onTap = null;
        
        float tweenDuration = _skipAnimation ? 0.01f : 0.5f;
        HappinessCanvasGroup.DOFade(1, tweenDuration);
        // Happiness gets the gain effect and energy and calories the loss effect, matching the "+"
        // and "-" signs set in InitFeedbacks.
        Transform t = HappinessCanvasGroup.transform;
        Instantiate(gainFX, t.position, Quaternion.identity, t);
        AudioManager.Play("event:/GUI/GUI_BonusGen");
        // Normally each stat waits 0.6 s (0.5 tween plus 0.1); after a skip, 0.11 s.
        yield return new WaitForSeconds(tweenDuration + 0.1f);

        EnergyCanvasGroup.DOFade(1, tweenDuration);
        t = EnergyCanvasGroup.transform;
        Instantiate(lossFX, t.position, Quaternion.identity, t);
        AudioManager.Play("event:/GUI/GUI_BonusGen");
        yield return new WaitForSeconds(tweenDuration + 0.1f);

        CaloriesCanvasGroup.DOFade(1, tweenDuration);
        t = CaloriesCanvasGroup.transform;
        Instantiate(lossFX, t.position, Quaternion.identity, t);
        AudioManager.Play("event:/GUI/GUI_BonusGen");
        yield return new WaitForSeconds(tweenDuration + 0.1f);
        
        RectTransform charmsPanelt = CharacsPanel.GetComponent<RectTransform>();
        charmsPanelt.DOScale(1, tweenDuration);
        charmsPanelt.DOAnchorPos(new Vector2(0, -75) , tweenDuration);
        yield return new WaitForSeconds(tweenDuration + 0.1f);
    }

    private IEnumerator PlayAchievementsFeedbacks()
    {
        // Registers a skip handler; Update runs it on the next tap, but Update already sets
        // _skipAnimation on any tap.
        _onTap += () =>
        {
            _skipAnimation = true;
        };
        
        int currentMiniGameSave = GameHandler.Instance.CurrentMiniGameId;
        MiniGameView miniGameView = MiniGameLibrary.Instance.GetMiniGameView(currentMiniGameSave);
        
        
        // The achievements are sorted by reward, highest first. View3 gets the highest reward and
        // View1 the lowest.
        List<int> sortedAchievements = _newAchievements.Keys.ToList()
            .OrderByDescending(element =>
            {
                AchievementData achievementData = AchievementManager.Instance.GetAchievementData(element);
                return (int)achievementData.RewardValue;
            }).ToList();
        
        AchievementView1.Init(sortedAchievements[2],
            (int)AchievementManager.Instance.GetAchievementData(sortedAchievements[2]).AchievementDifficulty);
        AchievementView2.Init(sortedAchievements[1],
            (int)AchievementManager.Instance.GetAchievementData(sortedAchievements[1]).AchievementDifficulty);
        AchievementView3.Init(sortedAchievements[0],
            (int)AchievementManager.Instance.GetAchievementData(sortedAchievements[0]).AchievementDifficulty);

        AchievementsPanel.SetPivot(new Vector2(0.5f,0));
        AchievementsPanel.DOAnchorPos(new Vector2(0,10), 0.5f).SetEase(Ease.OutElastic, 1, 0.4f);
        
        yield return new WaitForSeconds(0.6f);

        // Views are animated in order 1, 2, 3, skipping any whose achievement can no longer be
        // looked up.
        int achievementId= AchievementView1.AchievementId;
        if (AchievementManager.Instance.GetAchievement(achievementId) != null)
        {
            yield return StartCoroutine(PlayOneAchievementFeedback(AchievementView1));
        }

        achievementId= AchievementView2.AchievementId;
        if (AchievementManager.Instance.GetAchievement(achievementId) != null)
        {
            yield return StartCoroutine(PlayOneAchievementFeedback(AchievementView2));
        }

        achievementId= AchievementView3.AchievementId;
        if (AchievementManager.Instance.GetAchievement(achievementId) != null)
        {
            yield return StartCoroutine(PlayOneAchievementFeedback(AchievementView3));
        }
        
        // Runs after all three views have finished their animations.
        miniGameView.DisactivateAchievements();
    }

    /// <summary>
    /// Animates one view's progress bar from the saved value to the current one, and swaps in the
    /// replacement achievement if there is one.
    /// </summary>
    private IEnumerator PlayOneAchievementFeedback(AchievementView achievementView)
    {
        int achievementId = achievementView.AchievementId;
        int newAchievementId = -1;
        if (_newAchievements[achievementId] != -1)
        {
            newAchievementId = _newAchievements[achievementId];
        }
        Achievement achievement = AchievementManager.Instance.GetAchievement(achievementId);
        int oldValue = AchievementManager.Instance.GetSavedAchievementValue(achievementId);
        // A replaced achievement was reset in Start, so its Value no longer shows the completion;
        // the bar is taken to MaxValue instead.
        int newValue = newAchievementId != -1
            ? achievement.MaxValue
            : achievement.Value;
        int maxAchievementValue = achievement.MaxValue;
        int deltaValue = newValue - oldValue;

        // Duration scales with the progress made: from 3 to 10 of 10 the delta is 7, so 0.7 s,
        // capped at 1 s, or 0.1 s after a skip.
        float duration = Mathf.Min(_skipAnimation ? 0.1f : 1, 1f * deltaValue / maxAchievementValue);
        // No progress, or a drop, gives a duration of zero or less and ends here, before any
        // reward or swap.
        if (!(duration > 0))
            yield break;
        
        achievementView.ProgressBar.DOFillAmount(newValue / (float) maxAchievementValue, duration);

        float currentTime = 0;
        // The text advances in 0.1 s steps: 0.7 s gives 7 updates. A tap stops the text, but the
        // bar tween started above keeps running.
        while (currentTime < duration)
        {
            if (_tapping)
            {
                _tapping = false;
                break;
            }
            
            currentTime = Mathf.Clamp(currentTime + 0.1f, 0, duration);
            float currentValue = oldValue + deltaValue * (currentTime / duration);
            achievementView.ProgressionText.text = (int) currentValue + " / " + maxAchievementValue;
            Debug.Log("PlayOneAchievementFeedback :"+currentValue);
            yield return new WaitForSeconds(0.1f);
        }

        // Only a replaced achievement adds its reward to the kamas shown and fades the view out
        // and back in with the new id.
        if (newAchievementId <= -1)
            yield break;

        _tmpCoins += (int)achievement.RewardValue;
        KamasGainText.text = (Coins + _tmpCoins) + " K";
        KamasGainText.transform.DOPunchScale(Vector3.one * 0.2f, 0.3f, 10, 1);
        yield return new WaitForSeconds(0.25f);

        CanvasGroup achievementCanvasGroup = achievementView.GetComponent<CanvasGroup>();
        achievementCanvasGroup.DOFade(0, 0.25f);
        yield return new WaitForSeconds(0.25f);
        
        achievementView.Init(newAchievementId,
            (int)AchievementManager.Instance.GetAchievementData(newAchievementId).AchievementDifficulty);
        achievementCanvasGroup.DOFade(1, 0.25f);
        yield return new WaitForSeconds(0.25f);
    }

    private IEnumerator PlayKamasFeedbacks()
    {
        // The chest opens and the kama total counts up only when coins were earned; at zero the
        // chest stays closed.
        if (Coins > 0)
        {
            ChestImage.sprite = ChestOpenSprite;
            yield return StartCoroutine(PlayTotalMoneyGain(UiMoneyController.KamaText, kamaFX, (int)Coins));
        }

        _onTap = null;
        yield return new WaitForSeconds(0.2f);
    }

    /// <summary>
    /// Emits up to 100 particles 0.05 s apart while PlayMoneyText counts the text up in parallel;
    /// this coroutine does not wait for the count to finish.
    /// </summary>
    private IEnumerator PlayTotalMoneyGain(Text toText , ParticleSystem emiter,int gain)
    {
        _coinsSound = AudioManager.Play("event:/GUI/GUI_CoinLoop");
        
        int newGain = Math.Min(100, gain);
        // A step time of 3 / particle count, kept within 0.02 to 1 s: a gain of 250 uses 100
        // particles and 0.03 s steps (about 7.5 s of counting), and a gain of 5 uses 0.6 s steps.
        float timing = Mathf.Min(1, Mathf.Max(0.02f, 3.0f / newGain));
        if (_skipAnimation)
        {
            timing = 0.01f;
        }
        StartCoroutine(PlayMoneyText(toText, gain, timing));
        WaitForSeconds wait = new WaitForSeconds(0.05f);
        for (int i = 0; i < newGain; ++i)
        {
            emiter.Emit(1);
            yield return wait;
        }
        
        // The coin loop stops after the last particle, which can be before the text count has
        // finished.
        AudioManager.Get().StopSnapshot(_coinsSound);
    }

    /// <summary>
    /// Adds 1 to the displayed number per step, then writes previous + gain, so the final value is
    /// exact even if the text changed during the count.
    /// </summary>
    private static IEnumerator PlayMoneyText(Text toText, int gain, float time)
    {
        int previous = int.Parse(toText.text);
        for (int i = 0; i < gain; ++i)
        {
            toText.text = (int.Parse(toText.text) + 1).ToString();
            yield return new WaitForSeconds(time);
        }
        
        toText.text = (previous + gain).ToString();
    }

    /// <summary>
    /// Shows the gift for a level milestone: gems for the last level and kamas for the half mark,
    /// matching the 5 gems or 100 gold InitSoloReward already added.
    /// </summary>
    private IEnumerator PlayGiftFeedbacks()
    {
        GiftCanvasGroup.DOFade(1, 0.2f).OnComplete(() =>
        {
            GiftImage.transform.DOPunchScale(Vector3.one * 0.1f, 0.15f, 10, 1);
        });

        // Tap handlers are dropped here, so a tap during the gift only sets the flags read by the
        // other steps.
        _onTap = null;
        yield return new WaitForSeconds(0.5f);
        if (_currentLevel + 1 == PetSettingsHandler.Instance.PetSettings.MaxMiniGameLevels)
        {
            yield return StartCoroutine(PlayGiftTokenFeedback(TokenImage));
            yield return new WaitForSeconds(0.2f);
            yield return StartCoroutine(PlayGiftMoneyFeedback(GemsImage));
            yield return new WaitForSeconds(0.1f);
            yield return StartCoroutine(PlayTotalMoneyGain(UiMoneyController.GemsText,gemFX,5));
            GemsImage.DOFade(0, 0.3f);
            yield return new WaitForSeconds(0.2f);
        }
        else
        {
            yield return StartCoroutine(PlayGiftTokenFeedback(TokenImage));
            yield return new WaitForSeconds(0.2f);
            yield return StartCoroutine(PlayGiftMoneyFeedback(KamasPurseImage));
            yield return new WaitForSeconds(0.1f);
            yield return StartCoroutine(PlayTotalMoneyGain(UiMoneyController.KamaText, kamaFX, 100));
            KamasPurseImage.DOFade(0, 0.3f);
            yield return new WaitForSeconds(0.2f);
        }
    }
    
    /// <summary>
    /// The sequence lasts 1.8 s, ending with a fade-out at 1.5 s, but the wait is 1.1 s, so the
    /// fade-out overlaps the next step.
    /// </summary>
    private static IEnumerator PlayGiftTokenFeedback(Image image)
    {
        image.color = new Color(1, 1, 1, 0);
        image.gameObject.SetActive(true);
        DOTween.Sequence().Insert(0f,
                image.DOFade(1, 0.5f))
            .Insert(0f, image.rectTransform.DOAnchorPos(new Vector2(0, 150), 0.75f))
            .Insert(0.75f, image.transform.DOPunchScale(Vector3.one * 0.1f, 0.1f, 10, 1))
            .Insert(1.5f, image.DOFade(0, 0.3f)).Play();
        yield return new WaitForSeconds(1.1f);
    }

    /// <summary>
    /// Fades the image in while moving it to y = 150 over 0.75 s; it stays visible until the caller
    /// fades it out.
    /// </summary>
    private static IEnumerator PlayGiftMoneyFeedback(Image image)
    {
        image.color = new Color(1, 1, 1, 0);
        image.gameObject.SetActive(true);
        DOTween.Sequence().Insert(0f
            ,image.DOFade(1, 0.5f))
            .Insert(0f, image.rectTransform.DOAnchorPos(new Vector2(0, 150), 0.75f)).Play();
        yield return new WaitForSeconds(1.1f);
    }

    /// <summary>
    /// Runs after the scene change: plays the pet's win animation whatever the result, applies the
    /// stats and saves the account.
    /// </summary>
    private IEnumerator PlayMainSceneFeedbacks(bool win)
    {
        yield return new WaitForSeconds(1);
        Pet pet = Pet.Instance;
        pet.PetAnimationHandler.PlayAnimOneShot(AnimationSequences.WinSequence);

        UpdatePetCharacs();
        
        SaveManager.Instance.SaveAccount();

        // Cleared only after UpdatePetCharacs, which still needs the game id for the desire check.
        GameHandler.Instance.CurrentMiniGameId = -1;
        
        if (!win)
            yield break;
        
        // The rate prompt is offered only after a win, while this achievement exists and is not
        // finished.
        Achievement rateAch = AchievementManager.Instance.GetAchievement(5040);
        if(rateAch == null || rateAch.IsFinished())
            yield break;
        // "null" means the player declined for good; an empty value means never asked; any other
        // value is the date of the last "later".
        string rateDate = PlayerPrefs.GetString("rateDate");
        if (rateDate.Equals("null"))
            yield break;
        if (!string.IsNullOrEmpty(rateDate))
        {
            // TimeSpan.Days truncates, so a "later" made 23 hours ago gives 0 and the prompt waits
            // at least one full day.
            if ((DateTime.Now - DateTime.Parse(rateDate)).Days <= 0)
                yield break;
        }
        
        yield return new WaitForSeconds(1f);
        UiMessageBoxController box = MessageBox2.Instance.Create();
        box.Message.text = TranslationBase.Instance.GetTranslationFor("RateApp");
        box.AddButton(UiMessageBoxController.Color.Green, TranslationBase.Instance.GetTranslationFor("YES"), RateApp);
        box.SetDefaultButton(UiMessageBoxController.Color.Orange, TranslationBase.Instance.GetTranslationFor("LATER"), 
            () =>{PlayerPrefs.SetString("rateDate", DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzz"));});
        box.AddButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("NO"), 
            () =>{PlayerPrefs.SetString("rateDate","null");});

        box.ScrollIn();
    }

    /// <summary>
    /// Static, so the coroutine runs on GameHandler.
    /// </summary>
    private static void RateApp()
    {
        GameHandler.Instance.StartCoroutine(RateDone());
    }
    
    /// <summary>
    /// Records the rate achievement, then opens the store page two seconds later.
    /// </summary>
    private static IEnumerator RateDone()
    {
        AchievementManager.Instance.UpdateAchievementValue(AchievementEvent.RateApp);
        yield return new WaitForSeconds(2f);
        Application.OpenURL("market://details?id=com.pelnerix.dofuspets");
    }
    
    /// <summary>
    /// Applies the counts computed in Start to the pet's stats.
    /// </summary>
    private void UpdatePetCharacs()
    {
        PetDataController petDataController = GameHandler.Instance.PetDataController;
        petDataController.Happiness += _happinessCount;
        petDataController.Energy -= _energyCount;
        petDataController.Weight -= _weightCount;
        petDataController.Dirtiness += _dirtinessCount;
        // Only dirtiness above the threshold raises the tendency, by at most this run's gain:
        // threshold 50, dirtiness now 58 after +12, tendency gains min(8, 12) = 8.
        if (petDataController.Dirtiness > PetSettingsHandler.Instance.PetSettings.DIRTINESS_MIN_THRESHOLD)
        {
            petDataController.DirtinessTendency +=
                Mathf.Min(petDataController.Dirtiness - PetSettingsHandler.Instance.PetSettings.DIRTINESS_MIN_THRESHOLD,
                    _dirtinessCount);
        }
        
        PetDesireManager.Instance.CheckDesire(petDataController, PetDesireManager.DesireType.Game,
                GameHandler.Instance.CurrentMiniGameId);
    }
    
    void Update()
    {
        // When a countdown is running, reaching zero arms a tap handler that clears it and turns
        // on skipping.
        if (!Mathf.Approximately(_currentWaitDuration, -1))
        {
            if (_currentWaitDuration <= 0 )
            {
                _currentWaitDuration = -1;
                _onTap += () =>
                {
                    _currentWaitDuration = -1;
                    _skipAnimation = true;
                };
            }
            else
            {
                _currentWaitDuration -= Time.deltaTime;
            }
        }

        // Everything below runs only on a frame where DrarovioUtils.IsTapping returns true.
        if (!DrarovioUtils.IsTapping())
            return;

        _tapping = true;
        _skipAnimation = true;
        
        // The handlers run once and are cleared, so a later tap needs a newly registered handler.
        if (_onTap != null)
        {
            _onTap();
            _onTap = null;
        }
    }
}
