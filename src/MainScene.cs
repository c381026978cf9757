/*
 * Runs the main pet scene as a single instance that starts the shop fetch, shows the daily gift,
 * and shows a periodic dialog with the best beauty-contest candidate. On Awake it restores the
 * time after which that dialog may appear. Each frame, Update counts down a shop timeout, starts
 * tutorials, and requests the contest leaderboard once that time has passed. Tutorials, the gift
 * dialog and failed requests all push the shared _futureBeautyBestDate later, and
 * _requestingBeautyContest blocks new requests while one is pending. CheckGift runs on enable and
 * on resume, and the gift opens only after a time-cheat check reports false. OnEvolve plays
 * particles around a caller callback.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using System.Collections;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using IO.Swagger.Client;
using UnityEngine.SceneManagement;
using CodeStage.AntiCheat.Detectors;

public class MainScene : MonoBehaviour {
    public GameObject GiftGo;
    public ParticleSystem EvolutionParticleSystem;
    /// <summary>
    /// Set by the first instance to wake; while it is non-null, any later MainScene destroys its
    /// own GameObject in Awake.
    /// </summary>
    public static MainScene Instance;
    private ParticleSystem _particleSystem;
    public float EvolutionDuration = 0.5f;
    public AudioEventSimple music;
    private bool _shopInit;
    /// <summary>
    /// PlayerPrefs key for the next time the best-candidate dialog may show. OnCurrentSeason writes
    /// it and Awake parses it.
    /// </summary>
    private const string BeautyContestBestDateKey = "BeautyContestBestDate";
    public GameObject BeautyContestBestDialogPrefab;
    
    public GameObject CrossPromoSplashScreenPrfab;
    
    [Header("Shop")]
    public ShopTimerWarning ShopWarning;
    /// <summary>
    /// Seconds left before Update sets up the shop warning. The setup runs once when this drops
    /// below zero, whether or not the fetch has finished.
    /// </summary>
    private float _shopPacksTimeOut = 5;
    /// <summary>
    /// Set as soon as a gift is due, so CheckGift calls from later enables or resumes stop at the
    /// first check.
    /// </summary>
    private bool m_giftGiven = false;
    /// <summary>
    /// The gift dialog instance. While Unity still considers it alive, Update postpones the contest
    /// dialog by 15 seconds instead of requesting it.
    /// </summary>
    private GameObject _dialog;
    private DateTime _futureBeautyBestDate;
    private bool _requestingBeautyContest;
    
    private void Awake() {
        // A duplicate skips all of the setup below, so no second shop fetch or splash screen
        // starts.
        if (Instance != null) {
            Destroy(gameObject);
            return;
        }
        
        Instance = this;
        
        GameHandler.Instance.OnMiniGameContext(false);

        // The warning stays hidden until OnShopArticlesFetched finds a usable pack duration.
        ShopWarning.gameObject.SetActive(false);
        
        ShopPackManager.Instance.FetchShopArticles();
        
        try {
            // With no saved value the dialog becomes due about two seconds after load, and a saved
            // date already in the past behaves the same. If parsing throws, the field keeps
            // default(DateTime), which is already past, so Update requests at once.
            string _tmpDate = PlayerPrefs.GetString(BeautyContestBestDateKey);
            if (!string.IsNullOrEmpty(_tmpDate)) {
                _futureBeautyBestDate = DateTime.Parse(_tmpDate);
            } else {
                _futureBeautyBestDate = DateTime.Now;
            }
            _futureBeautyBestDate = _futureBeautyBestDate.AddSeconds(2);
        } catch (Exception e) {
            Debug.LogError(e.Message);
        }
        
        Instantiate(CrossPromoSplashScreenPrfab);
    }

    void OnShopArticlesFetched() {

        // A result of -1 leaves the warning hidden. The comparison uses a tolerance because the
        // value is a double.
        double _shortestRemainingDuration = ShopPackManager.Instance.GetShortestPackRemainingDuration();
        
        GameObject _timerWarningGo = ShopWarning.gameObject;
        if (Math.Abs(_shortestRemainingDuration - -1) < 0.00001f) {
            return;
        }
        
        _timerWarningGo.SetActive(true);
        ShopWarning.SetDuration(_shortestRemainingDuration);
    }

    private void OnEnable() {
        Tutos.DisplayTutoLocks++;
        Tutos.Instance.AllowTuto(3f);

        StartCoroutine(CheckGift());
    }

    private void Update() {

        // The warning is set up once, five seconds after load, rather than from a fetch callback.
        if (!_shopInit) {
            _shopPacksTimeOut -= Time.deltaTime;

            if (_shopPacksTimeOut < 0) {
                _shopInit = true;
                OnShopArticlesFetched();
            }
        }
        
        // Hours and Minutes are the TimeSpan's components, not totals. An age of 0 h 11 min passes
        // the test below, and 1 h 0 min passes through Hours. An age of 1 day 0 h 5 min gives
        // Hours 0 and Minutes 5 and does not pass.
        var petAge = DateTime.Now - GameHandler.Instance.PetDataController.StartDate;
        if (petAge.Hours > 0 || petAge.Minutes > 10) {
            if (!User.Instance.IsTutorialDone(6)) {
                // We delay beauty because of tutorial
                _futureBeautyBestDate = _futureBeautyBestDate.AddSeconds(10);
                User.Instance.ShowTutorial(6, 51,
                                           () => {
                                               User.Instance.UnlockTuto(3, 0f);
                                           });
            }
        }

        if (!User.Instance.IsTutorialDone(4) && GameHandler.Instance.PetDataController.IsSick()) {
            // We delay beauty because of tutorial
            _futureBeautyBestDate = _futureBeautyBestDate.AddSeconds(10);
            Tutos.Instance.OnSick();
        }
        
        // Once the time has passed: a pending request waits; an open gift dialog moves the time 15
        // seconds ahead; otherwise a request starts.
        if (_futureBeautyBestDate < DateTime.Now) {
            if (_requestingBeautyContest) {
                return;
            }
            
            if (_dialog != null) {
                _futureBeautyBestDate = DateTime.Now.AddSeconds(15);
                return;
            }

            GetBestBeautyContest();
        }
    }

    private void DisplayBestBeautyContest(BeautyContestCandidate beautyContestCandidate) {
        GameObject dialog = Instantiate(BeautyContestBestDialogPrefab);
        dialog.GetComponentInChildren<BeautyContestBestDialog>().BeautyContestPetView.InitPet(beautyContestCandidate.Pet);
        dialog.transform.localScale = Vector3.one;
    }

    private void GetBestBeautyContest() {
        // The flag is set before the async call so the following frames return early. The failure
        // callback clears it and retries ten seconds later.
        _requestingBeautyContest = true;
        
        BeautyContestManager.Instance.CurrentSeason(OnCurrentSeason, () => {
            _requestingBeautyContest = false;
            _futureBeautyBestDate = DateTime.Now.AddSeconds(10);
            Debug.LogWarning("Unable to get BeautyContestSeason ");
        });
    }

    private void OnCurrentSeason(Season s) {
        // Requests the leaderboard for the season's Uid and EloMax. On success with a non-empty
        // list, the next display is set one day later and saved with a UTC offset so Awake can
        // parse it back. Only the first entry in the list is shown.
        DofusPetsApi.Instance.BeautyContestLeaderboard(s.Uid, s.EloMax)
                    .OnSuccess(result => {
                        if (result.Count < 1) {
                            return;
                        }
                        _futureBeautyBestDate = DateTime.Now.AddDays(1);
                        PlayerPrefs.SetString(BeautyContestBestDateKey, _futureBeautyBestDate.ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzz"));
                        DisplayBestBeautyContest(result[0]);
                        _requestingBeautyContest = false;
                    })
                    .OnError(e => {
                        // A failed leaderboard call clears the flag and lets Update retry ten
                        // seconds later.
                        _futureBeautyBestDate = DateTime.Now.AddSeconds(10);
                        _requestingBeautyContest = false;
                        Debug.LogWarning($"Unable to get BeautyContestLeaderboard : {e.ErrorCode} > {e.ErrorContent}");
                    })
                    .Call();
    }

    /// <summary>
    /// Unity passes true when pausing and false when resuming, so only a resume checks the gift
    /// again.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus) {
        if (pauseStatus) {
            return;
        }
        
        StartCoroutine(CheckGift());
    }

    IEnumerator CheckGift() {
        // On arrive à la scène principale et le cadeau n'a pas été ouvert pour le moment
        if (m_giftGiven || GiftGo == null || Pet.Instance.PetDead) {
            yield break;
        }
        System.DateTime lastGiftDate = GameHandler.Instance.PetDataController.LastGiftDate;
        // The gift is due one day after the last one. More than two days resets the consecutive
        // count. Example: last gift Monday 09:00 makes it due Tuesday 09:00; at Wednesday 09:30
        // the count goes to 0 and the gift is offered.
        System.DateTime nextGiftDate = lastGiftDate.AddDays(1);

        if (System.DateTime.Now > nextGiftDate.AddDays(1)) {
            Debug.Log("ResetGift count");
            GameHandler.Instance.PetDataController.ConsecutifGift = 0;
        }
        
        if (System.DateTime.Now > nextGiftDate) {
            // Set before the wait, so a CheckGift started by both OnEnable and a resume cannot
            // reach TryOpenGift twice.
            m_giftGiven = true;
            Tutos.DisplayTutoLocks++;

            yield return new WaitForSeconds(0.5f);

            TryOpenGift();
        }
    }


    private void TryOpenGift() {
        if (TimeCheatingDetector.Instance.IsCheckingForCheat) {
            return;
        }
        
        // Both callbacks lead to TimeCheatingCallBack, and the second always passes true, so that
        // path never opens the gift.
        TimeCheatingDetector.Instance.ForceCheck(TimeCheatingCallBack, () => TimeCheatingCallBack(true));
    }

    private void TimeCheatingCallBack(bool cheat) {
        if (cheat) {
            return;
        }
        
        // Keeping the dialog makes Update hold back the contest dialog, and the extra ten seconds
        // delays it further.
        _dialog = Instantiate(GiftGo);
        _futureBeautyBestDate = _futureBeautyBestDate.AddSeconds(10);
    }

    void CheckEvolutionParticles() {
        // The particle system is created once and reused, placed at the origin of the object named
        // PetFxParent.
        if (_particleSystem == null) {
            _particleSystem = Instantiate(EvolutionParticleSystem).gameObject.GetComponent<ParticleSystem>();
            _particleSystem.transform.SetParent(GameObject.Find("PetFxParent").transform);
            _particleSystem.transform.localPosition = Vector3.zero;
            _particleSystem.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Timeline: particles start at once, the callback runs after EvolutionDuration (0.5 s by
    /// default), and the win animation plays after twice that time.
    /// </summary>
    IEnumerator EvolutionAnim(Action callBack) {
        CheckEvolutionParticles();
        _particleSystem.gameObject.SetActive(true);

        yield return new WaitForSeconds(EvolutionDuration);
        if (callBack != null) {
            callBack();
        }

        yield return new WaitForSeconds(EvolutionDuration);
        
        Pet.Instance.PetAnimationHandler.PlayAnimOneShot(AnimationSequences.WinSequence);
    }

    public void OnEvolve(Action callBack) {
        StartCoroutine(EvolutionAnim(callBack));
    }
}
