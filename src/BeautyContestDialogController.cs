/*
 * Runs the beauty-contest scene as a singleton. On Awake it hides all four pages and sends the
 * back button to the main scene. Start shows a loading canvas, starts a weekly countdown, fetches
 * the current season and then the player's own candidate. OnCandidateRecieved then takes one of
 * three paths: it clears a stale stored season, opens a gift dialog for a candidate from an
 * earlier week, or fills in the score, sub-league and medal and passes the candidate to the home
 * page. Pages are shown through SwitchToPage, which tracks the single active root in
 * _currentPageRoot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class BeautyContestDialogController : MonoBehaviour
{
    /// <summary>
    /// Assigned by the first instance to wake; later copies destroy their GameObject. Other dialogs
    /// reach HomePageRoot through this field.
    /// </summary>
    public static BeautyContestDialogController Instance;

    private GameObject _currentPageRoot;

    public BeautyContestHomePage HomePageRoot;
    public BeautyContestVotePage VotePageRoot;

    public BeautyContestLeaderboardPage LeaderboardPageRoot;
    public BeautyContestLeaderboardPage FriendsLeaderboardPageRoot;

    public Text BeautyContestRemainingTime;
    
    /// <summary>
    /// Set once candidate handling has run; Start skips all loading when it is already true.
    /// </summary>
    private bool _ownCandidateLoaded = false;
    private GameObject _loadingCanvas;

    private bool _cameraMode;
    
    /// <summary>
    /// Filled by the CurrentSeason callback. It is read later to compare weeks, and its Uid is
    /// saved when a gift is retrieved.
    /// </summary>
    private Season _currentSeason;

    [Header("Score Page")]
    public Text ScoreText;
    public Text SubLeagueText;
    public Image LeagueMedal;

    public Sprite BronzeMedal;
    public Sprite SilverMedal;
    public Sprite GoldMedal;
    public Sprite PlatiniumMedal;
    public Sprite DiamondMedal;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        // All pages start hidden while _currentPageRoot is still null, so the first SwitchToPage
        // call only has to activate its target.
        HomePageRoot.gameObject.SetActive(false);
        VotePageRoot.gameObject.SetActive(false);
        LeaderboardPageRoot.gameObject.SetActive(false);
        FriendsLeaderboardPageRoot.gameObject.SetActive(false);

        // On back
        GlobalInputManager.Instance.OnBack(delegate
        {
            SceneHandler.Load("Scenes/main");
        });
    }

    // Start is called before the first frame update
    void Start()
    {
	    if(!_ownCandidateLoaded){
            // Init time
            StartCoroutine(UpdateTime());
            
            _loadingCanvas = Instantiate(GameHandler.Instance.GenericLoadingCanvas);
            // Refreshes the home buttons from whatever candidate the home page already holds,
            // before any server reply arrives.
            HomePageRoot.UpdateRegisterButton();
            BeautyContestManager.Instance.CurrentSeason(delegate(Season season)
            {
                _currentSeason = season;
                // No candidate comes back as an error too; only a lost connection keeps the saved
                // season, and reports a connection error.
                BeautyContestManager.Instance.GetOwnCandidateInfo(OnCandidateRecieved, delegate
                {
                    if (DofusPetsApi.Instance.Connected)
                    {
                        OnCandidateRecieved(null);
                        return;
                    }

                    // Shows the home page behind the error box so the player is not left on an
                    // empty screen.
                    GoToMainPage();
                    Destroy(_loadingCanvas);
                    var messageBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
                    messageBox.Message.text = TranslationBase.Instance.GetTranslationFor("PelnerixConnectError");
                    messageBox.AddButton(UiMessageBoxController.Color.Red,
                        TranslationBase.Instance.GetTranslationFor("OK"));
                    messageBox.ScrollIn();
                });
            }, delegate()
            {
                // On season retrieve problem
                Debug.LogWarning("Unable to load Season ");
                // This path only logs and removes the loader; no page is switched to, so all pages
                // stay hidden.
                Destroy(_loadingCanvas);
            });
        }
    }

    IEnumerator UpdateTime()
    {
        while (true)
        {
            DateTime previousMonday = DateTime.Now.Previous(DayOfWeek.Monday);
            // Rebuilding the date from year, month and day drops the time of day, so the countdown
            // targets a midnight boundary.
            previousMonday = new DateTime(previousMonday.Year, previousMonday.Month, previousMonday.Day);
            
            var difference = previousMonday.Next(DayOfWeek.Monday) - DateTime.Now;
            
            // TimeSpan.Days holds whole days, and Hours, Minutes and Seconds hold the remainder
            // within the day; all four fill the translated format string.
            var formatedDayHourMinuteSecond = TranslationBase.Instance.GetTranslationFor("FormatedDayHourMinuteSecond", difference.Days, difference.Hours, difference.Minutes, difference.Seconds);
            BeautyContestRemainingTime.text = formatedDayHourMinuteSecond;
            // Refreshes once per second with no exit condition; it stops only when Unity stops the
            // coroutine along with this component.
            yield return new WaitForSeconds(1);
        }
    }

    void OnCandidateRecieved(BeautyContestCandidate candidate)
    {
        // The home page is shown first on every path, before any network reply.
        GoToMainPage();
        var beautyContestSeasonUid = User.Instance.BeautyContestSeason;
        
        if (candidate == null)
        {
            Destroy(_loadingCanvas);

            // A stored season with no candidate is cleared and saved, so the too-late message
            // appears once and not again on the next load.
            if (beautyContestSeasonUid != null)
            {
                User.Instance.BeautyContestSeason = null;
                SaveManager.Instance.SaveAccount();
                
                //Show season pass message
                var messageBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
                messageBox.Message.text = TranslationBase.Instance.GetTranslationFor("BeautyContestTooLate");
                messageBox.AddButton(UiMessageBoxController.Color.Red,
                    TranslationBase.Instance.GetTranslationFor("OK"));
                messageBox.ScrollIn();
            }
            
            _ownCandidateLoaded = true;
            return;
        }
		
	    // The candidate's own season is fetched only to learn which week it belongs to.
	    DofusPetsApi.Instance.BeautyContestSeason(candidate.Season)
            .OnSuccess(delegate(Season season)
            {
                Destroy(_loadingCanvas);
                var candidateSeasonWeek = season.Week;
		        var currentSeasonWeek = _currentSeason.Week;

		        // Opens the gift dialog when the current week is 1 and the candidate's week is
		        // not, or when both weeks are known and the current one is later. For example,
		        // current 3 and candidate 2 gives a gift, current 1 and candidate 4 gives a gift,
		        // and current 2 and candidate 2 shows the score.
		        if ((currentSeasonWeek == 1 && candidateSeasonWeek != 1) //current week is 1 and candidate is from another week
			        || (currentSeasonWeek != null && candidateSeasonWeek != null && currentSeasonWeek > candidateSeasonWeek))
		        {
			        //Show gift
			        InitGiftUi(candidate);
		        }
		        else
		        {
			        // Set Score and League
			        ScoreText.text = candidate.Elo.GetValueOrDefault().ToString();
			        // A missing Elo counts as 0 for the score text, the sub-league and the medal.
			        SubLeagueText.text = BeautyContestManager.Instance.GetSubLeagueFromElo(candidate.Elo.GetValueOrDefault()).ToString();
			        LeagueMedal.sprite = GetLeagueMedal(BeautyContestManager.Instance.GetLeagueFromElo(candidate.Elo.GetValueOrDefault()));

			        HomePageRoot.SetCandidate(candidate);
		        }
                
              
            })
	        .OnError(delegate (IO.Swagger.Client.ApiException e)
            {
                Destroy(_loadingCanvas);
                var messageBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
                messageBox.Message.text = TranslationBase.Instance.GetTranslationFor("PelnerixConnectError");
                messageBox.AddButton(UiMessageBoxController.Color.Red,
                    TranslationBase.Instance.GetTranslationFor("OK"));
                messageBox.ScrollIn();
            }).Call();

        // Marked as loaded on this path regardless of how the season request ends.
        _ownCandidateLoaded = true;
    }
    
    private void InitGiftUi(BeautyContestCandidate candidate)
    {
        // Show retrieve gift message
        _loadingCanvas = Instantiate(GameHandler.Instance.GenericLoadingCanvas);

        // Requests the leaderboard for the season stored on the account, at the candidate's Elo.
        DofusPetsApi.Instance.BeautyContestLeaderboard(User.Instance.BeautyContestSeason, candidate.Elo)
            .OnSuccess(delegate(List<BeautyContestCandidate> result)
            {
                var giftListDlg = Instantiate(GameHandler.Instance.GiftListPrefab);
                giftListDlg.OnGiftRetrieved = OnGiftRetrieved;

                // Ranks are list positions counted from 1. playerRank stays -1 if the account is
                // absent, and if the account appears more than once the last match wins. For
                // example, a third entry gives 3.
                int rank = 1;
                int playerRank = -1;
                
                result.ForEach(delegate(BeautyContestCandidate c)
                {
                    if (c.Account == User.Instance.Uid)
                    {
                        playerRank = rank;
                    }

                    rank++;
                });

                // Ranks 1, 2 and 3 each have their own reward set; ranks 4 to 10 share one.
                switch (playerRank)
                {
                    case 1:
                        giftListDlg.AddItem(ItemManager.Instance.ItemsInfos[ItemManager.OneGem], 50);
                        giftListDlg.AddItem(ItemManager.Instance.ItemsInfos[ItemManager.OneToken], 3);
                        giftListDlg.AddItem(ItemManager.Instance.ItemsInfos[518], 1);
                        break;
                    case 2:
                        giftListDlg.AddItem(ItemManager.Instance.ItemsInfos[ItemManager.OneGem], 20);
                        giftListDlg.AddItem(ItemManager.Instance.ItemsInfos[ItemManager.OneToken], 2);
                        giftListDlg.AddItem(ItemManager.Instance.ItemsInfos[219], 1);
                        break;
                    case 3:
                        giftListDlg.AddItem(ItemManager.Instance.ItemsInfos[ItemManager.OneGem], 10);
                        giftListDlg.AddItem(ItemManager.Instance.ItemsInfos[ItemManager.OneToken], 1);
                        giftListDlg.AddItem(ItemManager.Instance.ItemsInfos[235], 1);
                        break;
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 10:
                        giftListDlg.AddItem(ItemManager.Instance.ItemsInfos[ItemManager.OneGem], 5);
                        giftListDlg.AddItem(ItemManager.Instance.ItemsInfos[ItemManager.OneToken], 1);
                        break;
                    // Covers ranks above 10 and the -1 case where the player was not found in the
                    // result.
                    default:
                        giftListDlg.AddItem(ItemManager.Instance.ItemsInfos[ItemManager.OneToken], 1);
                        break;
                }
                

                Destroy(_loadingCanvas);
            }).OnError(delegate(IO.Swagger.Client.ApiException e)
            {
                Debug.LogWarning("Unable to create BeautyContestLeaderboard : " + e.ErrorCode + " > " + e.ErrorContent);
                Destroy(_loadingCanvas);

                var messageBox2 = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
                messageBox2.AddButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("OK"));                                
                messageBox2.Message.text = TranslationBase.Instance.GetTranslationFor("ActionError") + " (" +
                                            e.ErrorCode + ")";              
                messageBox2.ScrollIn();
            }).Call();
    }

    private void OnGiftRetrieved()
    {
        // Saves the current season's Uid on the account and persists it when the gift dialog
        // reports a retrieval.
        User.Instance.BeautyContestSeason = _currentSeason.Uid;
        SaveManager.Instance.SaveAccount();
    }

    public void GoToPicture()
    {
        // The back handler toggles the mode again, so pressing back leaves picture mode.
        SwitchPictureMode();

        var gim = GlobalInputManager.Instance;
        if (gim != null)
        {
            gim.OnBack(delegate
            {
                SwitchPictureMode();
            });
        }
    }

    private void SwitchPictureMode()
    {
        _cameraMode = !_cameraMode;

        BeautyContestSceneController.Instance.SwitchCameraMode(_cameraMode);
    }

    public void GoToMainPage()
    {
        SwitchToPage(HomePageRoot.gameObject);
    }

    public void GoToVotePage()
    {
        SwitchToPage(VotePageRoot.gameObject);

        // Shows the tutorial only until it is marked done.
        if (!User.Instance.IsTutorialDone(65))
            User.Instance.ShowTutorial(65,
                65);
    }

    public void GoToScorePage()
    {
        // The same page type serves both leaderboards; the flag is set before SwitchToPage
        // activates the page.
        LeaderboardPageRoot.Friends = false;
        SwitchToPage(LeaderboardPageRoot.gameObject);

        if (!User.Instance.IsTutorialDone(66))
            User.Instance.ShowTutorial(66,
                66);
    }
    
    public void GoToFriendsScorePage()
    {
        FriendsLeaderboardPageRoot.Friends = true;
        SwitchToPage(FriendsLeaderboardPageRoot.gameObject);
    }
    
    private void SwitchToPage(GameObject pageRoot)
    {
        // Asking for the page already shown does nothing. Otherwise the old page is hidden first,
        // so this method keeps at most one page active.
        if (_currentPageRoot == pageRoot)
        {
            return;
        }

        if (_currentPageRoot != null)
        {
            _currentPageRoot.SetActive(false);
        }

        pageRoot.SetActive(true);
        _currentPageRoot = pageRoot;
    }

    private Sprite GetLeagueMedal(BeautyContestLeague beautyContestLeague)
    {
        switch (beautyContestLeague)
        {
            case BeautyContestLeague.BRONZE:
                return BronzeMedal;
            
            case BeautyContestLeague.SILVER:
                return SilverMedal;
            
            case BeautyContestLeague.GOLD:
                return GoldMedal;
            
            case BeautyContestLeague.PLATINIUM:
                return PlatiniumMedal;
            
            case BeautyContestLeague.DIAMOND:
                return DiamondMedal;
        }

        // A league with no matching case gets a null sprite.
        return null;
    }
}
