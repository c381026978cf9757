/*
 * Runs the shared lifecycle of a mini-game scene around a game-specific IMiniGameHandler
 * component. Start charges energy, registers with GameHandler, places the level splash and plays
 * an intro that arms OnTap. Update fires OnTap once on a tap, which calls StartGame to launch the
 * chosen level. On game over, the specific handler's coroutine finishes first; then the end dialog
 * is shown or a relaunch offer appears, and a relaunch re-arms OnTap to restart. OnTap and
 * _isGameOverStarted are the shared state that sequences these steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pelnerix.OMG.Audio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CommonMiniGameHandler : MonoBehaviour
{
	/// <summary>
	/// Used as the end dialog's LevelCompletion in versus games instead of the tracked
	/// LevelCompletion.
	/// </summary>
	public const float VersusCompletionFactor = 0.5f;
	/// <summary>
	/// The first instance to wake keeps this slot; later ones destroy their own GameObject in
	/// Awake.
	/// </summary>
	public static CommonMiniGameHandler Instance;
	public GameObject LevelSplashPrefab;
	public GameObject RelaunchPrefab;
	/// <summary>
	/// Receives the three popups spawned by the achievement intro.
	/// </summary>
	public List<RectTransform> AchievementPopups = new List<RectTransform>();

	[HideInInspector]
	public int Level;
	private Text _levelText;
	private IMiniGameHandler _specificMiniGameHandler;
	/// <summary>
	/// Must carry a component implementing IMiniGameHandler; Start reads it before any StartGame,
	/// Clean or Restart call.
	/// </summary>
	public GameObject SpecificMiniGameHandler;
	public Canvas MainCanvas;

	[HideInInspector]
	private string _coins;
	[HideInInspector]
	public float LevelCompletion;
	/// <summary>
	/// Kept as a string run through Of() on write and back through Of() before parsing; a null or
	/// empty string reads as 0.
	/// </summary>
	public long Coins
	{
		get { return !string.IsNullOrEmpty(_coins) ? int.Parse(_coins.Of()) : 0; }
		set { _coins = value.ToString().Of(); }
	}
	public float Score
	{
		get { return _score; }
		set { _score = value; }
	}
	public bool GameStarted { get; private set; }
	private float _score;

	/// <summary>
	/// A one-shot action: Update invokes it on the next tap and then sets it to null.
	/// </summary>
	public Action OnTap;
	/// <summary>
	/// Created on the first achievement feedback and then reused, being hidden and shown again
	/// rather than destroyed.
	/// </summary>
	private GameObject _achievementPopup;
	/// <summary>
	/// Makes OnGameOver run only once per attempt; RestartGame clears it.
	/// </summary>
	private bool _isGameOverStarted;
	/// <summary>
	/// Stays null until the first ShowRetry, so the first loss always offers a relaunch.
	/// </summary>
	private RelaunchHandler _relaunchHandler;

	void Awake()
	{
		if (Instance != null)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
	}

	protected void Start()
	{
		// Without a GameHandler, no energy is spent and the intro starts level 0 on a tap.
		if (GameHandler.Instance != null)
		{
			GameHandler.Instance.PetDataController.Energy -= PetSettingsHandler.Instance.PetSettings.MiniGameDefaultEnergyCount;
			GameHandler.Instance.CurrentMiniGameHandler = this;
			GameHandler.Instance.OnMiniGameContext(true);
		}
		// Must be resolved before OnTap can call StartGame.
		_specificMiniGameHandler = SpecificMiniGameHandler.GetComponent<IMiniGameHandler>();
		var lslp = Instantiate(LevelSplashPrefab);
		var lslprt = lslp.GetComponent<RectTransform>();
		// The prefab's anchored position is saved and reassigned so the splash keeps it under the
		// canvas.
		var oldAnchoredPos = lslprt.anchoredPosition;
		lslprt.SetParent(MainCanvas.transform, false);
		lslprt.anchoredPosition = oldAnchoredPos;
		_levelText = lslp.GetComponent<Text>();

		PlayAchievementsIntro();
	}

	private void OnDestroy()
	{
	}

	private void PlayAchievementsIntro()
	{
		// The effect is switched on here and switched off by every branch below, in the intro only
		// halfway through the exit sequence.
		var bwEffect = Camera.main.gameObject.GetComponent<BWEffect>();
		bwEffect.Activate(true);
		if (GameHandler.Instance == null)
		{
			bwEffect.Activate(false);
			var tapGO = Instantiate(Resources.Load("MiniGames/TapToPass"), MainCanvas.transform) as GameObject;
			OnTap = () =>
						{
							Destroy(tapGO);
							StartGame(0);
						};
			return;
		}

		// A save can hold fewer than the three achievements the intro shows; the game then starts on
		// a tap, as in versus.
		if (GameHandler.Instance.MiniGameVersusInfo == null && MiniGameLibrary.Instance.GetMiniGameView(GameHandler.Instance.CurrentMiniGameId).Save.CurrentAchievements.Count > 2)
		{
			AudioManager.Play("event:/GUI/GUI_LevelStartIn");
			// Get and display achievement information
			int miniGameId = GameHandler.Instance.CurrentMiniGameId;
			MiniGameView miniGameView = MiniGameLibrary.Instance.GetMiniGameView(miniGameId);
			List<int> achievements = miniGameView.Save.CurrentAchievements;
			// Sorted by RewardValue, highest first, so slot 0 holds the most rewarding
			// achievement; entries past the third are not shown.
			List<int> achievementsSorted = achievements.OrderByDescending(element => AchievementManager.Instance.GetAchievementData(element).RewardValue).ToList();
			RectTransform achievement1 = SpawnAchievement(0, achievementsSorted[0]);
			RectTransform achievement2 = SpawnAchievement(1, achievementsSorted[1]);
			RectTransform achievement3 = SpawnAchievement(2, achievementsSorted[2]);

			AchievementPopups.Add(achievement1);
			AchievementPopups.Add(achievement2);
			AchievementPopups.Add(achievement3);

			OnTap = delegate
						{
							AudioManager.Play("event:/GUI/GUI_LevelStartOut");
							// Stops any entrance tween still running so it does not fight the exit
							// tweens.
							achievement1.DOKill();
							achievement2.DOKill();
							achievement3.DOKill();
							var canvasRT = achievement1.GetComponentInParent<Canvas>().GetComponent<RectTransform>();
							var canvasHeight = canvasRT.rect.height;
							Sequence sequence = DOTween.Sequence();
							// Each popup flies back to canvasHeight / 2 over 0.5s, starting at 0s,
							// 0.25s and 0.5s, so the sequence ends at 1.0s and then starts the
							// level.
							sequence.Append(achievement1.DOAnchorPosY(canvasHeight / 2, .5f).SetEase(Ease.InElastic, 1f, .6f))
							    .Insert(.25f, achievement2.DOAnchorPosY(canvasHeight / 2, .5f).SetEase(Ease.InElastic, 1f, .6f))
							    .Insert(.50f, achievement3.DOAnchorPosY(canvasHeight / 2, .5f).SetEase(Ease.InElastic, 1f, .6f))
							    .InsertCallback(.5f, () => bwEffect.Activate(false))
							    .OnComplete(() => StartGame(GameHandler.Instance.MiniGameLevel))
							    .Play();
						};
		}
		else
		{
			bwEffect.Activate(false);
			var tapGO = Instantiate(Resources.Load("MiniGames/TapToPass"), MainCanvas.transform) as GameObject;
			OnTap = () =>
						{
							Destroy(tapGO);
							StartGame(GameHandler.Instance.MiniGameLevel);
						};
		}
	}

	/// <summary>
	/// Spawns an achievement view at the canvas top and drops it into its intro slot.
	/// </summary>
	private RectTransform SpawnAchievement(int index, int achievementId)
	{
		var achievementPrefab = MiniGameLibrary.Instance.AchievementPrefab;
		var achievement = Instantiate(achievementPrefab);
		achievement.GetComponent<Animator>().enabled = false;
		achievement.GetComponent<AchievementView>().Init(achievementId, (int)AchievementManager.Instance.GetAchievementData(achievementId).AchievementDifficulty);
		achievement.GetComponent<AchievementView>().ProgressionText.gameObject.SetActive(true);
		var achievementGo = achievement.gameObject;
		var achievementRT = achievementGo.GetComponent<RectTransform>();
		var canvasRT = MainCanvas.GetComponent<RectTransform>();
		var canvasHeight = canvasRT.rect.height;
		achievementRT.SetParent(canvasRT, false);
		achievementRT.anchoredPosition = new Vector2(0, canvasHeight / 2);
		// Target y is (index - 1) * 200 with delay (index + 1) * 0.25s: index 0 lands at -200
		// after 0.25s, index 1 at 0 after 0.5s, index 2 at 200 after 0.75s.
		achievementRT.DOAnchorPosY((index - 1) * 200, 1).SetEase(Ease.OutElastic, 1f, .6f).SetDelay((index + 1) * .25f);
		return achievementRT;
	}

	private void Update()
	{
		if (DrarovioUtils.IsTapping() && OnTap != null)
		{
			// The action runs before being cleared, so one tap triggers it only once.
			OnTap();
			OnTap = null;
		}
	}

	protected void StartGame(int level)
	{
		Level = level;
		Debug.Log("StargAme: " + level);
		GameStarted = true;
		_specificMiniGameHandler.StartGame(level);
		// The level title is shown only in solo games run under a GameHandler.
		if (GameHandler.Instance != null && GameHandler.Instance.MiniGameVersusInfo == null)
		{
			StartCoroutine(DisplayLevelText());
		}
		if (GlobalInputManager.Instance != null)
		{
			GlobalInputManager.Instance.OnBack(QuitAction);
		}
	}

	/// <summary>
	/// Asks for confirmation on back: Yes ends the current mini-game as a loss, No registers this
	/// action with OnBack again.
	/// </summary>
	static readonly Action QuitAction = () =>
										{
											var msgBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
											msgBox.Message.text = TranslationBase.Instance.GetTranslationFor("QUESTION_QUIT_APP");
											msgBox.AddButton(UiMessageBoxController.Color.Green, TranslationBase.Instance.GetTranslationFor("YES"),
											                 () => { GameHandler.Instance.CurrentMiniGameHandler.OnGameOver(false); });
											msgBox.SetDefaultButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("NO"),
											                        () => { GlobalInputManager.Instance.OnBack(QuitAction); });
											msgBox.ScrollIn();
										};

	public IEnumerator DisplayLevelText()
	{
		// Level is zero-based while the translation keys start at one: level 0 shows "LEVEL_1".
		int level = Level + 1;
		_levelText.text = TranslationBase.Instance.GetTranslationFor("LEVEL_" + level);

		// Fades in over 1s, then fades out over 1s, then destroys the label object.
		_levelText.DOFade(1, 1);
		yield return new WaitForSeconds(1);
		_levelText.DOFade(0, 1);
		yield return new WaitForSeconds(1);
		Destroy(_levelText.gameObject);
		AudioManager.Play("event:/GUI/GUI_MiniGameLaunch");
	}

	/// <summary>
	/// Returns a callback that shows an achievement's progress in a single popup, creating it at
	/// the canvas top on first use and reinitialising it on each call.
	/// </summary>
	public Action<Achievement> AchievementFeedback()
	{
		return (a) =>
				   {
					   var index = AchievementManager.Instance.GetAchievementIndex(a);
					   if (_achievementPopup == null)
					   {
						   Canvas canvas = MainCanvas;
						   var canvasRT = canvas.GetComponent<RectTransform>();
						   _achievementPopup = Instantiate(MiniGameLibrary.Instance.AchievementPrefab).gameObject;
						   var canvasHeight = canvasRT.rect.height;
						   var achievementRT = _achievementPopup.GetComponent<RectTransform>();
						   achievementRT.SetParent(canvasRT, false);
						   achievementRT.anchoredPosition = new Vector2(0, canvasHeight / 2);
					   }
					   else
					   {
						   _achievementPopup.SetActive(true);
					   }
					   AchievementView achievementView = _achievementPopup.GetComponent<AchievementView>();
					   achievementView.Init(a.Id, (int)AchievementManager.Instance.GetAchievementData(a.Id).AchievementDifficulty);
					   StartCoroutine(AchievementFeedbackCoroutine());
				   };
	}

	private IEnumerator AchievementFeedbackCoroutine()
	{
		RectTransform achievementRT = _achievementPopup.GetComponent<RectTransform>();
		AchievementView achievementView = _achievementPopup.GetComponent<AchievementView>();
		Image progressBar = achievementView.ProgressBar;
		AchievementData achievement = AchievementManager.Instance.GetAchievementData(achievementView.AchievementId);
		int savedAchievementValue = AchievementManager.Instance.GetSavedAchievementValue(achievementView.AchievementId);
		// Starts the bar at saved progress, e.g. 250 of 1000 gives 0.25.
		progressBar.fillAmount = (float)savedAchievementValue / achievement.MaxValue;
		// A clone is needed because the invariant culture's NumberFormat is read-only and cannot
		// take a new separator.
		var nfi = (System.Globalization.NumberFormatInfo)
			System.Globalization.CultureInfo.InvariantCulture.NumberFormat.Clone();
		nfi.NumberGroupSeparator = " ";
		achievementView.ProgressionText.text = savedAchievementValue.ToString(nfi) + " / " + achievement.MaxValue.ToString(nfi);
		float startY = achievementRT.anchoredPosition.y;
		// Drops the popup to one popup height below the canvas top edge.
		achievementRT.DOAnchorPosY((MainCanvas.GetComponent<RectTransform>().rect.height / 2) - (achievementRT.rect.height * 1.0f), .5f).SetEase(Ease.OutElastic, 1f, .6f);
		yield return new WaitForSeconds(.5f);
		progressBar.DOFillAmount(1, .5f);
		float currentValue = savedAchievementValue;
		// Step size is 10^(digits of the remaining amount - 1) + 1: saved 250 of 1000 leaves 750,
		// three digits, so 101 per tick and eight ticks of 0.01s.
		int valueByTick = (int)Mathf.Pow(10, (achievement.MaxValue - savedAchievementValue).ToString().Length - 1) + 1;
		while (currentValue < achievement.MaxValue)
		{
			currentValue += Mathf.Min(achievement.MaxValue, valueByTick);
			achievementView.ProgressionText.text = ((int)currentValue) + " / " + achievement.MaxValue.ToString(nfi);
			yield return new WaitForSeconds(.01f);
		}
		// The popup stays for 3s, then slides back to where it started and is deactivated for
		// reuse.
		yield return new WaitForSeconds(3f);
		achievementRT.DOAnchorPosY(startY, 1f).SetEase(Ease.OutElastic, 1f, .6f)
		    .OnComplete(() => { _achievementPopup.SetActive(false); });
	}

	public bool IsGameOver()
	{
		return _specificMiniGameHandler.IsGameOver();
	}

	public void OnGameOver(bool win)
	{
		// Repeat calls are ignored until RestartGame clears the flag.
		if (_isGameOverStarted)
		{
			return;
		}
		_isGameOverStarted = true;
		// Hands screen dimming back to the system setting.
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		StartCoroutine(OnGameOverInternal(win));
	}

	public IEnumerator OnGameOverInternal(bool win)
	{
		yield return StartCoroutine(_specificMiniGameHandler.OnGameOver(win));
		// Goes to the end dialog in versus, on a win, or once a relaunch handler exists and has no
		// relaunch type left; otherwise a relaunch is offered.
		if ((GameHandler.Instance != null && GameHandler.Instance.MiniGameVersusInfo != null) || win || (_relaunchHandler != null && !_relaunchHandler.HasAvailableRelaunchType()))
		{
			DisplayEndUi(win);
		}
		else
		{
			ShowRetry();
		}
	}

	private void DisplayEndUi(bool win)
	{
		// The specific handler cleans up before the end dialog is created.
		_specificMiniGameHandler.Clean();

		var prefab = Resources.Load("Prefabs/MiniGameEndDialog");

		var dialog = ((GameObject)Instantiate(prefab)).GetComponent<MiniGameEndDialogController>();
		dialog.Win = win;
		dialog.Coins = Coins;
		dialog.Score = (long)_score;
		dialog.LevelCompletion = GameHandler.Instance == null || GameHandler.Instance.MiniGameVersusInfo == null ? LevelCompletion : VersusCompletionFactor;
	}

	private void ShowRetry()
	{
		// Built only on the first loss; both relaunch callbacks restart the game, and the third
		// shows the end dialog as a loss.
		if (_relaunchHandler == null)
		{
			var go = Instantiate(RelaunchPrefab);
			_relaunchHandler = go.GetComponent<RelaunchHandler>();
			var id = 0;
			_relaunchHandler.InitWith(TranslationBase.Instance.GetTranslationFor("RelaunchMinigame"),
									  PetSettingsHandler.Instance.PetSettings.MiniGameContinueGemCost,
									  RestartGame, RestartGame,
									  () => DisplayEndUi(false),
									  id);
		}
		_relaunchHandler.ScrollIn();
		_relaunchHandler.SetQuitSprite();
	}

	private void RestartGame()
	{
		// Clears the guard so the next game over is handled, then waits for a tap before the
		// specific handler restarts.
		_isGameOverStarted = false;
		var tapGO = Instantiate(Resources.Load("MiniGames/TapToPass"), MainCanvas.transform) as GameObject;
		OnTap = () =>
					{
						Destroy(tapGO);
						_specificMiniGameHandler.Restart();
					};
	}
}
