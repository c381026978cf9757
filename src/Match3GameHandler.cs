/*
 * Runs the match-3 mini game's move budget and end conditions, and sends score and coin gains to
 * CommonMiniGameHandler. Start reads the mini-game level from GameHandler, or uses 0 without it,
 * to size the move budget and the per-color goal passed to Match3UI. StartGame, called with a
 * level, chooses versus mode and sets the board's wall rate. Each frame while the shared game
 * runs, Update shows the matching UI root and then either counts down a timer (versus) or shows
 * the moves left, ending the game once no piece is moving. Match3Piece calls OnMove after each
 * accepted swap, and OnGameOver is a coroutine that waits for pieces to settle before writing
 * level completion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Match3GameHandler : MonoBehaviour, IMiniGameHandler
{
	/// <summary>
	/// Set by the first Awake; Match3Piece and Match3UI reach the handler through it.
	/// </summary>
	public static Match3GameHandler Instance;

	public GameObject CoinPrefab;
	public GameObject ScorePrefab;

	[Header("MoveCount")]
	public GameObject MoveCountRoot;
	public UnityEngine.UI.Text MoveCountText;

	/// <summary>
	/// Moves remaining, kept as a float though it only changes in whole steps; OnMove subtracts one
	/// per accepted swap.
	/// </summary>
	private float _moveCountLeft;

	public Match3UI UIRoot;

	private const float InitMoveCount = 15.0f;

	private bool _gameOver;

	[Header("Versus")]
	public VersusUIRoot VersusRoot;
	public GameObject NormalModeRoot;
	public GameObject ImageBG;

	public bool VersusMode = false;

	/// <summary>
	/// Read by Match3UI every frame, where a value of 1 or less hides the combo label.
	/// </summary>
	[HideInInspector]
	public int Combo = 1;

	/// <summary>
	/// Seconds left in versus mode; Update clamps it at zero once it runs out.
	/// </summary>
	private float VersusModeTimer = 60.0f;

	private void Awake()
	{
		// A second instance destroys its own GameObject, so Instance keeps pointing at the first.
		if (Instance != null) {
			Destroy(gameObject);
			return;
		}
		Instance = this;
	}

	// Use this for initialization
	void Start () 
	{
		// The level defaults to 0 without a GameHandler, giving 15 moves and a goal of 10 per
		// color; level 3 gives 18 moves and a goal of 25.
		int miniGameLevel = 0;
		if (GameHandler.Instance != null) {
			miniGameLevel = GameHandler.Instance.MiniGameLevel;
		}
        // All three roots start hidden, and Update turns them on only after the shared game has
        // started.
        VersusRoot.gameObject.SetActive(false);
        ImageBG.gameObject.SetActive(false);
        NormalModeRoot.SetActive(false);

        // Reset moveCount
        _moveCountLeft = InitMoveCount + miniGameLevel;

        // Init UI
        UIRoot.Initialise(miniGameLevel * 5 + 10);
	}

	private void Update()
	{
        // Nothing updates before the shared start or after game over, so the roots, the timer and
        // the move label stay as they were.
        if (!CommonMiniGameHandler.Instance.GameStarted || CommonMiniGameHandler.Instance.IsGameOver()) {
			return;
		}

        VersusRoot.gameObject.SetActive(VersusMode);
        NormalModeRoot.SetActive(!VersusMode);
        ImageBG.gameObject.SetActive(true);

        if(VersusMode) {
            VersusModeTimer -= Time.deltaTime;
            // Game over waits while Match3Piece.Moving is set, so a running swap finishes first;
            // in versus mode the result is always reported as a win.
            if(VersusModeTimer < 0.0f && !Match3Piece.Moving) {
                CommonMiniGameHandler.Instance.OnGameOver(true);
            }
			VersusModeTimer=Mathf.Max(VersusModeTimer,0.0f);
            // Clamping holds the label at 00 while waiting for moves to settle; Seconds takes only
            // the seconds part of the span, e.g. 42.7 shows 42.
            TimeSpan result = TimeSpan.FromSeconds(VersusModeTimer);
            string seconds = string.Format("{0:D2}", result.Seconds);
            VersusRoot.VersusTimerLabel.text = seconds;
        }
		else
		{
	        // Manage moveCount
	        MoveCountText.text = _moveCountLeft.ToString() ;
	        // The game is a win when UI completion reaches 1, that is, when every color has met
	        // its goal.
	        if (!Match3Piece.Moving && (_moveCountLeft <= 0)) {
	            CommonMiniGameHandler.Instance.OnGameOver(UIRoot.GetLevelCompletion() >= 1f);
	        }
	    }
	}

	public void OnMove()
	{
		_moveCountLeft--;
	}

	private float GetGaugeValue()
	{
		// Moves left over the 15 base moves, so the value can start above 1 at higher levels,
		// where the budget includes the level.
		return _moveCountLeft / InitMoveCount;
	}
	
	/// <summary>
	/// Returns 0 while the gauge is at least 0.5, then rises linearly toward 1 at zero moves; e.g.
	/// 6 moves left gives gauge 0.4 and factor (0.5-0.4)/0.5 = 0.2.
	/// </summary>
	public float GetMonsterDropFactor()
	{
		if (GetGaugeValue() >= 0.5f) {
			return 0f;
		}

		return (0.5f - GetGaugeValue()) / 0.5f;
    }

	public void AddTime(float sec)
	{
	}

	/// <summary>
	/// Adds the score to the shared total and reports the same amount to AchievementManager when
	/// one exists; the holder object is destroyed after 2 seconds.
	/// </summary>
	public void AddScore(Vector3 position, int score)
    {
        int toAdd = score;
        CommonMiniGameHandler.Instance.Score += toAdd;

        // Create Text
        GameObject textHolder = new GameObject();

		textHolder.transform.localPosition = new Vector3(position.x, position.y, -9f);

		if (AchievementManager.Instance != null)
		{
			AchievementManager.Instance.UpdateAchievementValue(AchievementEvent.Score, toAdd);
		}
        
        Destroy(textHolder, 2.0f);
	}

	public void OnCoinGain(Vector3 position)
    {
        // Versus mode gives no coins; otherwise the coin prefab spawns at the position under a new
        // holder, shrunk to a tenth, and one coin is added.
        if(Instance.VersusMode) {
            return;
        }
        // Create Text
        GameObject textHolder = new GameObject();
		textHolder.transform.localPosition = new Vector3(position.x, position.y);
        GameObject coinText = (GameObject)Instantiate(CoinPrefab, position, Quaternion.identity);
        coinText.transform.SetParent(textHolder.transform);
        coinText.transform.localScale *= 0.1f;

		// Update Score
		CommonMiniGameHandler.Instance.Coins += 1;
	}

	public IEnumerator OnGameOver(bool win)
	{
        // Set first, so IsGameOver already reports true during the waits below.
        _gameOver = true;
		// Attente de ~3s
		if (Match3Piece.Moving)
		{
			// If pieces are still moving, this waits until they stop plus 3 more seconds; the
			// 1-second wait after it always runs.
			yield return StartCoroutine(WaitForGameEnd(win));
		}

        // After the wait, completion is written: the color-goal ratio in normal mode, or a fixed
        // 0.5 in versus mode.
        yield return new WaitForSeconds(1f);        

		// Level Completion
        CommonMiniGameHandler.Instance.LevelCompletion = !VersusMode ? UIRoot.GetLevelCompletion() : 0.5f;

        yield return null;
	}

	public void Restart()
	{
		// Clears the game-over flag and sets the move budget to 3, not the value Start computes.
		_gameOver = false;
        _moveCountLeft = 3;
	}

	public void Clean()
	{
	}

	public void StartGame(int level)
	{
        // Versus mode depends only on GameHandler holding versus info, so without a GameHandler
        // the game runs in normal mode.
        VersusMode = GameHandler.Instance != null && GameHandler.Instance.MiniGameVersusInfo != null;

        Match3Board.Instance.SetWallsRate(level);
    }

	public bool IsGameOver()
	{
		return _gameOver;
	}

	// Wait for the end of pieces falling
	private IEnumerator WaitForGameEnd(bool win)
	{
		// Polls every 0.1 s until no piece moves; the win argument is not read.
		while (Match3Piece.Moving)
		{
			yield return new WaitForSeconds(0.1f);
		}
		yield return new WaitForSeconds(3f);
	}
}
