/*
 * Runs one round: StartGame chooses normal or versus mode and has the board build the level and
 * goal. Update drives the life icons, the progress bar, the score and the versus countdown from
 * the pet's height. OnGameOver records the final score and completion only once. Progress is the
 * pet's y over the board's LevelLenght, clamped to 0–1, and the board reads it back through
 * GetLevelCompletion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InfiniteJumpGameHandler : MonoBehaviour, IMiniGameHandler
{
	public static InfiniteJumpGameHandler Instance;

	public EndGameRoot EndRoot;

	public const float LevelHeight = 1000;

	private bool _gameOver;

	private float _levelPercent;

	[Header("UI")]
	public Slider FillUI;
	public List<GameObject> LifeUI;
	public Text ScoreLabel;
	[HideInInspector]
	public int m_currentScore;

	[Header("Versus")]
	public VersusUIRoot VersusRoot;
	public bool VersusMode;
	private float VersusModeTimer = 60f;

	public GameObject NormalUIRoot;

	void Awake()
	{
		if (Instance != null)
		{
			Destroy(gameObject);
			return;
		}

		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		Instance = this;
	}


	// Use this for initialization
	void Start ()
	{
		VersusRoot.VersusRoot.gameObject.SetActive(false);
		InfiniteJumpPet.Instance.gameObject.SetActive(false);
		NormalUIRoot.SetActive(false);
	}
	
	// Update is called once per frame
	void Update ()
	{
		for (int i = 0; i < LifeUI.Count; i++)
		{
			// Icon i is shown while remaining lives exceed i, so 2 lives shows icons 0 and 1; this
			// runs even after game over.
			LifeUI[i].SetActive(InfiniteJumpPet.Instance.RemainingLife() > i);
		}
		if (_gameOver)
		{
			return;
		}

		_levelPercent = Mathf.Clamp01(InfiniteJumpPet.Instance.transform.position.y/InfiniteJumpBoardManager.Instance.LevelLenght());
		
		VersusRoot.VersusRoot.gameObject.SetActive(VersusMode);
		if (VersusMode)
		{
			VersusModeTimer -= Time.deltaTime;
			if (VersusModeTimer < 0f)
			{
				// When the countdown passes zero the common handler ends the game as a win; the
				// timer is then clamped at zero for display.
				CommonMiniGameHandler.Instance.OnGameOver(true);
			}
			VersusModeTimer = Mathf.Max(VersusModeTimer, 0f);
			TimeSpan limit = TimeSpan.FromSeconds((double)VersusModeTimer);
			// Only the seconds part is shown, so a full 60 seconds displays "00", because
			// TimeSpan.Seconds of one minute is 0.
			string limittxt = string.Format("{0:D2}", limit.Seconds);
			VersusRoot.VersusTimerLabel.text = limittxt;
		}

		FillUI.value = _levelPercent;
		ScoreLabel.text = GetScore().ToString();
	}

	public float GetLevelCompletion()
	{
		return _levelPercent;
	}

	int GetScore()
	{
		// The score never drops: it keeps the best of the old score and completion times three
		// level lengths. At level 0 (length 75) and 50%, that is 112; each lost life then costs
		// 10, floored at 0.
		m_currentScore = (int)Math.Max(m_currentScore, _levelPercent * (InfiniteJumpBoardManager.Instance.LevelLenght()* 3));
		int score = m_currentScore - InfiniteJumpPet.Instance.LostLifeCount()*10;
		score = Math.Max(0, score);
		return score;
	}

	public IEnumerator OnGameOver(bool win)
	{
		// Later calls do nothing once the game is over.
		if (_gameOver)
			yield break;

		int score = GetScore();
		CommonMiniGameHandler.Instance.Score = score;
		AchievementManager.Instance.UpdateAchievementValue(AchievementEvent.Score, score);

		// Versus always records 0.5, a win records 1, and otherwise the reached progress.
		CommonMiniGameHandler.Instance.LevelCompletion = VersusMode ? 0.5f :(win ? 1f : _levelPercent);
		_gameOver = true;

		yield return new WaitForSeconds(1f);
		EndRoot.gameObject.SetActive(false);
		InfiniteJumpPet.Instance.gameObject.SetActive(false);
		yield return null;
	}

	public void StartGame(int level)
	{
		// Versus mode applies when no GameHandler exists or it carries versus info, and it forces
		// level 9.
		VersusMode = GameHandler.Instance == null || GameHandler.Instance.MiniGameVersusInfo != null;
		NormalUIRoot.SetActive(true);
		if (VersusMode)
		{
			CommonMiniGameHandler.Instance.Level = 9;
			level = 9;
		}
		else
		{
			NormalUIRoot.transform.localPosition = new Vector3(50, -100, 0);

		}
		
		InfiniteJumpPet.Instance.gameObject.SetActive(true);

		InfiniteJumpBoardManager.Instance.InitBoard(level);
		InfiniteJumpBoardManager.Instance.SpawnGoal();
	}

	public bool IsGameOver()
	{
		return _gameOver;
	}

	public void Restart()
	{
		_gameOver = false;
		InfiniteJumpPet.Instance.PetCollider.enabled = true;
		// A restart gives the pet one life point before reviving it.
		InfiniteJumpPet.Instance.m_lifePoint = 1;
		InfiniteJumpPet.Instance.gameObject.SetActive(true);
		InfiniteJumpPet.Instance.Restart();
		InfiniteJumpPet.Instance.Reborn();
	}

	public void Clean()
	{
		GameObject.Destroy(InfiniteJumpPet.Instance.gameObject);
	}
}
