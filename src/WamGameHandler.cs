/*
 * Runs the whac-a-mole rules as a singleton that moles call back into. Start builds an 11-entry
 * level table, and StartGame, which must follow it, picks the level and resets the 60 s timer and
 * 3 lives. Once CommonMiniGameHandler reports the game started, Update counts the timer down and
 * spawns a mole each time a spawn countdown runs out, choosing bomb, shield or speed from per-type
 * counters. Mole calls the Kill methods and MissMole, which change score, coins, lives and
 * achievements and end the game through CommonMiniGameHandler when time or lives run out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pelnerix.OMG.Audio;
using Assets.Scripts.game.miniGames.WhacAMole;
using UnityEngine;

public class WamGameHandler : MonoBehaviour, IMiniGameHandler
{

    public static WamGameHandler Instance;
    public WamBoard        Board;
    public GameObject      CoinPrefab;


    [HideInInspector]
    public Level           CurrentLevel;
    [Header("FX")]
    public GameObject      FXMoleHitted;

    public GameObject      Flash;
    public EndGameRoot     EndPanel;

    [Header("Versus")]
    public bool            VersusMode;

    private Level[]        _levels;

    [HideInInspector]
    public float           Timer = 60.0f;

    [HideInInspector]
    public int             Life = 3;

    /// <summary>
    /// Spawns left until the next mole of each special type; they start at 0, so the first spawn of
    /// a level that uses bombs is a bomb.
    /// </summary>
    private int            m_nextBombIn;
    private int            m_nextShieldIn;
    private int            m_nextSpeedIn;
    private WamBoardState  m_state;
    private int            m_moleSpawned = 1;
    private float          m_spawnRate = 15;
    /// <summary>
    /// Seconds of grace after a missed mole, during which further misses and bombs cost nothing; a
    /// negative value means no grace.
    /// </summary>
    private float          m_lastLifeLooses = -1;
    private bool           m_fullPrecision = true;
    int                    m_moleKilledCount;

    private const float    TimerBase = 60;
    private const int      LifeBase = 3;

    private const int      KillScoreNormal = 10;
    private const int      KillScoreShield = 50;
    private const int      KillScoreSpeed = 100;



    #region UNITY METHODS

    void Awake()
    {
        m_moleKilledCount = 0;
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        gameObject.AddComponent<WamInputManager>();
        m_state = WamBoardState.MOLE_In;
        // The first mole appears 3 s after the game starts, because this countdown only runs once
        // GameStarted is true.
        m_spawnRate = 3;
        
        
        // Versus mode uses the last entry, index 10.
        _levels = new Level[11];

        _levels[0]  = new Level(Board, new Vector3(1.2f, 0.2f, 3),   2,    2,      0,       0,     0);
        _levels[1]  = new Level(Board, new Vector3(1.2f, 0.2f, 3), 2,    2,      10,      0,     0);
        _levels[2]  = new Level(Board, new Vector3(1.2f, 0.2f, 3), 2,    2,      9,       10,    0);
        _levels[3]  = new Level(Board, new Vector3(1.2f, 0.2f, 3), 2,    2,      8,       9,     0);
        _levels[4]  = new Level(Board, new Vector3(1.2f, 0.2f, 3), 2,    2,      7,       8,     10);
        _levels[5]  = new Level(Board, new Vector3(1.3f, 0.2f, 4),    2,    1,      7,       7,     9);
        _levels[6]  = new Level(Board, new Vector3(1.3f, 0.2f, 4),    2,    1,      6,       6,     8);
        _levels[7]  = new Level(Board, new Vector3(1.3f, 0.15f, 4),    2f,   2,      5,       5,     7);
        _levels[8]  = new Level(Board, new Vector3(1.3f, 0.1f, 4),   2,    2,      5,       4,     6);
        _levels[9]  = new Level(Board, new Vector3(1.4f, 0.1f, 5),   2.4f, 1,      4,       4,     5);
        _levels[10] = new Level(Board, new Vector3(3.4f, 0.15f, 5),  4.4f, 1,      4,       8,     8);
        
    }

    void Update()
    {
        if (!CommonMiniGameHandler.Instance.GameStarted)
            return;

        if (IsGameOver())
            return;

        m_lastLifeLooses -= Time.deltaTime;

        Timer -= Time.deltaTime;
        WamUiController.Instance.UpdateTime(Timer);
        // Once the timer reaches zero, IsGameOver is true and the next frame returns early, so
        // this call is made once per game.
        if (Timer <= 0)
            CommonMiniGameHandler.Instance.OnGameOver(true);

        m_spawnRate -= Time.deltaTime;

        // In versus mode, an empty board skips the rest of any wait longer than 0.4 s, so the next
        // mole spawns this frame.
        if (VersusMode && m_spawnRate > 0.4f)
        {
            bool moleOnBoard = false;
            foreach (var board1 in Board.Holes)
                if (board1.IsHittable())
                    moleOnBoard = true;

            if (!moleOnBoard)
                m_spawnRate = -1;
        }

        if (m_spawnRate < 0)
        {
            // The wait after every third spawn is SpawnTime.x and otherwise SpawnTime.y; with
            // (1.2, 0.2, 3), spawns 1 and 2 are followed by 0.2 s and spawn 3 by 1.2 s, since the
            // count starts at 1.
            m_spawnRate = (m_moleSpawned%CurrentLevel.SpawnTime.z == 0) ? CurrentLevel.SpawnTime.x : CurrentLevel.SpawnTime.y;

            MoleType type = MoleType.Normal;

            // Within one spawn, a bomb wins over shield and speed, and a shield wins over speed; a
            // blocked type's counter keeps falling below zero, so it fires on a following spawn.
            if (CurrentLevel.BombNumber > 0 && m_nextBombIn <= 0)
            {
                type = MoleType.Bomb;
                m_nextBombIn = (int) CurrentLevel.BombNumber;
            }

            if (type == MoleType.Normal && CurrentLevel.ShieldNumber > 0 && m_nextShieldIn <= 0)
            {
                type = MoleType.Shield;
                m_nextShieldIn = (int) CurrentLevel.ShieldNumber;
            }

            if (type == MoleType.Normal && CurrentLevel.SpeedNumber > 0 && m_nextSpeedIn <= 0)
            {
                m_nextSpeedIn = (int) CurrentLevel.SpeedNumber;
                type = MoleType.Speed;
            }

            float duration = CurrentLevel.OutDuration;
            if (type == MoleType.Bomb)
                duration = 1.0f;

            Board.SpawnMole(type, duration);
            m_moleSpawned++;

            // All three counters drop on every spawn, whatever its type; with a BombNumber of 10,
            // bombs land on spawns 1, 11, 21 and so on.
            m_nextBombIn--;
            m_nextShieldIn--;
            m_nextSpeedIn--;

        }
    }

    #endregion

    #region GAMEPLAY METHODS

    public void KillNormal(Vector3 position)
    {
        // Coins are granted before the game-over check, so a kill landing after time or lives run
        // out still counts toward coins but not toward score.
        GiveCoin(position);

        if (IsGameOver())
            return;
        
        CommonMiniGameHandler.Instance.Score += KillScoreNormal;
        WamUiController.Instance.UpdateScore();


        if (AchievementManager.Instance != null)
        {
            // Update achievement value when a normal mole is whacked
            AchievementManager.Instance.UpdateAchievementValue(AchievementEvent.Score, KillScoreNormal);
        }
    }

    public void KillShield(Vector3 position)
    {
        GiveCoin(position);

        if (IsGameOver())
            return;

        CommonMiniGameHandler.Instance.Score += KillScoreShield;
        WamUiController.Instance.UpdateScore();

        if (AchievementManager.Instance != null)
        {
            AchievementManager.Instance.UpdateAchievementValue(AchievementEvent.Score, KillScoreShield);

            // Update achievement value when a Shield mole is whacked
            AchievementManager.Instance.UpdateAchievementValue(AchievementEvent.WhacAMoleKillShielded, 1);
        }
    }

    public void KillSpeed(Vector3 position)
    {
        GiveCoin(position);

        if (IsGameOver())
            return;

        CommonMiniGameHandler.Instance.Score += KillScoreSpeed;
        WamUiController.Instance.UpdateScore();

        if (AchievementManager.Instance != null)
        {
            // Update achievement value when a Hurry mole is whacked
            AchievementManager.Instance.UpdateAchievementValue(AchievementEvent.Score, KillScoreSpeed);
            AchievementManager.Instance.UpdateAchievementValue(AchievementEvent.WhacAMoleKillSpeed, 1);
        }
    }

    /// <summary>
    /// Outside versus mode, every third kill grants one coin and drops a coin object one unit above
    /// the mole.
    /// </summary>
    void GiveCoin(Vector3 position)
    {
        if(VersusMode)
            return;

        m_moleKilledCount ++;
        if (m_moleKilledCount % 3 == 0)
        {
            AudioManager.Play("event:/GAME/Wacamole/GAM_Wacamole_Coin");
            Instantiate(CoinPrefab, position + Vector3.up, Quaternion.identity);

            CommonMiniGameHandler.Instance.Coins += 1;
        }
    }

    public void KillBomb()
    {
        if (IsGameOver())
            return;

        // A bomb costs a life and 10 points, with the score floored at 0, unless the post-miss
        // grace window is running; losing the last life ends the game as a loss.
        if (m_lastLifeLooses > 0)
            return;

        Life = Mathf.Max(0, Life-1);
        CommonMiniGameHandler.Instance.Score = Math.Max(CommonMiniGameHandler.Instance.Score - 10, 0);
        WamUiController.Instance.UpdateScore();

        WamUiController.Instance.UpdateLife(Life);

        if(Life <= 0)
            CommonMiniGameHandler.Instance.OnGameOver(false);
    }

    public void MissHit()
    {
        m_fullPrecision = false;
    }

    public void MissMole(Vector3 position)
    {
        if (IsGameOver())
            return;

        if(m_lastLifeLooses > 0)
            return;

        m_fullPrecision = false;
        // Starts the 2 s grace window, so several moles that retreat close together cost only one
        // life.
        m_lastLifeLooses = 2;

        Life = Mathf.Max(0, Life - 1);
        CommonMiniGameHandler.Instance.Score = Math.Max(CommonMiniGameHandler.Instance.Score-10, 0);
        WamUiController.Instance.UpdateScore();

        WamUiController.Instance.UpdateLife(Life);

        if (Life <= 0)
            CommonMiniGameHandler.Instance.OnGameOver(false);

        // Explosion effect where the mole was missed
        Instantiate(FXMoleHitted, position, Quaternion.identity);
        AudioManager.Play("event:/GAME/Wacamole/GAM_Wacamole_Explosion");

        StartCoroutine(FlashScreenCoroutine());
    }

    /// <summary>
    /// Records the accuracy achievement if nothing was missed and sets LevelCompletion, then after
    /// 3 s hides the main canvas and tells the end panel whether the timer ran out.
    /// </summary>
    public IEnumerator OnGameOver(bool win)
    {
        if (m_fullPrecision)
        {
            // Player finished without any miss
            AchievementManager.Instance.SetAchievementValue(AchievementEvent.WhacAMoleAccuracy, 1);
        }

        Timer = Mathf.Clamp(Timer, 0, TimerBase);
        // Outside versus mode, completion is the share of the 60 s that was used: 15 s left gives
        // 0.75 and a full run gives 1. Versus reports 0.5.
        CommonMiniGameHandler.Instance.LevelCompletion = (VersusMode ? 0.5f : 1.0f - Timer / TimerBase);
        yield return new WaitForSeconds(3);

        CommonMiniGameHandler.Instance.MainCanvas.gameObject.SetActive(false);
        EndPanel.SetVictory(Timer <= 0);
        EndPanel.gameObject.SetActive(false);
    }

    public void Restart()
    {
        Life = 1;

        CommonMiniGameHandler.Instance.MainCanvas.gameObject.SetActive(true);
    }

    public void Clean()
    {
    }


    #endregion

    #region PUBLIC METHODS

    public void StartGame(int level)
    {
        // Versus mode is on when there is no GameHandler or it carries versus info, and it forces
        // the last level.
        VersusMode = GameHandler.Instance == null || GameHandler.Instance.MiniGameVersusInfo != null;
        if (VersusMode)
            level = _levels.Length - 1;

        if(level < 0 || level >= _levels.Length)
            throw new ArgumentException("Bad level " + level);

        CurrentLevel = _levels[level];
        CurrentLevel = _levels[level];

        WamBoard board = Board.GetComponent<WamBoard>();
        Board.Initialize();
        Timer = TimerBase;
        Life = LifeBase;
    }
    #endregion

    #region HELPER METHODS

    /// <summary>
    /// The game counts as over once the timer or the lives reach zero; every kill and miss handler
    /// checks this.
    /// </summary>
    public bool IsGameOver()
    {
        return Timer <= 0 || Life <= 0;
    }

    public void FlashScreen()
    {
        StartCoroutine(FlashScreenCoroutine());
    }

    IEnumerator FlashScreenCoroutine()
    {
        yield return new WaitForSeconds(0.1f);
    }
    #endregion
}
