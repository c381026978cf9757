/*
 * Runs the invader minigame: it builds the monster grid and the defense blocks from level
 * patterns, marches the formation, fires enemy shots, and tracks lives, score and the end of the
 * game. StartGame must come first; its Introduction coroutine waits for the pet's entry slide
 * before placing monsters and then defenses. From then on Update moves the formation, counts down
 * the shot, special and versus timers, and can end the game. The monsters report their deaths to
 * OnMonsterKilled, which clears their grid cell and their shooter entry, and the shared singleton
 * Instance lets the pet, monsters and bonuses call back in.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pelnerix.OMG.Audio;
using DG.Tweening;
using UnityEngine;

public class InvaderGameHandler : MonoBehaviour, IMiniGameHandler
{
    /// <summary>
    /// Number of lives the game starts with, since _life is initialised from it.
    /// </summary>
    private const int MaxLife = 4;

    /// <summary>
    /// Singleton set in Awake; monsters, bonuses and the special monster reach the handler through
    /// it.
    /// </summary>
    public static InvaderGameHandler Instance;

    public Transform DefenseSpawn;
    public GameObject InvaderdefenseBlockPrefab;
    public List<GameObject> MonstersPrefab;
    public List<InvaderBonusGO> BonusPrefab;
    public Transform MonstersSpawn;
    public GameObjectPooler BulletObjectPooler;
    public GameObject CoinPrefab;
    public GameObject SpecialMonsterPrefab;
    public GameObject EndGamePanel;
    [Header("UI")]
    public GameObject Flash;
    public int MonsterLineLenght = 8;

    public float ShootCoolDownMin = 0.1f;
    public float ShootCoolDownMax = 0.4f;
    public float CurrentMonstersSpeed = 0.2f;
    public float SpecialCoolDownMin = 10f;
    public float SpecialCoolDownMax = 20f;
    /// <summary>
    /// Score gained since the last life was lost; each 2000 of it earns one SafeScore achievement
    /// step in AddScore.
    /// </summary>
    private float _scoreWithoutLifeLost;

    /// <summary>
    /// Total horizontal shift of the formation since the last PlaceMonsters, which sets it back to
    /// zero.
    /// </summary>
    private float _currentDeltaX;
    private float _minDeltaX = -2f;
    private float _maxDeltaX = 4;
    /// <summary>
    /// Monster grid indexed [row, column]; a cell is set to null when its monster dies, and
    /// GetMonsterCount counts the cells that are still set.
    /// </summary>
    private GameObject[,] _monsters;
    /// <summary>
    /// Current marching direction, flipped whenever a monster crosses the screen border.
    /// </summary>
    private bool _toLeft = true;
    /// <summary>
    /// Living monsters that can shoot; an empty list means the player has won, and it also scales
    /// the shot cooldown.
    /// </summary>
    private List<InvaderMonster> _monstersShooters = new List<InvaderMonster>();

    private short _life = MaxLife;
    private float _shootTimer;
    private float _specialTimer;
    [HideInInspector]
    public short Life
    {
        get {return _life; }
        set { _life = value; chm(Life);}
    }

    private Vector3 _monsterSpawnInitPos;
    private bool _gameOver;
    #region event
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private OnLifeChange chm;
    /// <summary>
    /// Explicit add/remove that combine handlers into the chm delegate which the Life setter
    /// invokes.
    /// </summary>
    public event OnLifeChange OnLifeChanged
    {
        add
        {
            chm = (OnLifeChange)System.Delegate.Combine(chm, value);
        }
        remove
        {
            chm = (OnLifeChange)System.Delegate.Remove(chm, value);
        }
    }
    #endregion

    public delegate void OnLifeChange(short newLife);

    public VersusUIRoot VersusUiRoot;
    public GameObject ScoreUIRoot;
    public bool VersusMode;
    /// <summary>
    /// Seconds left in versus mode; on a win, what remains is turned into bonus score.
    /// </summary>
    private float m_versusTimer = 60f;

    /// <summary>
    /// Count of monsters spawned, used as the denominator of LevelCompletion.
    /// </summary>
    private int monsterTotalCount;

    private void Awake()
    {
        // A second handler destroys itself so that Instance keeps pointing at the first one.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    private void Start()
    {
        _monsterSpawnInitPos = MonstersSpawn.transform.position;
        InvaderPet.Instance.gameObject.SetActive(false);
        // Viewport corners (0,0) and (1,1) converted to world space give the left and right limits
        // where the formation turns back.
        m_leftBorder = Camera.main.ViewportToWorldPoint(Vector3.zero);
        m_rightBorder = Camera.main.ViewportToWorldPoint(Vector3.one);

        ScoreUIRoot.gameObject.SetActive(false);
        VersusUiRoot.VersusRoot.gameObject.SetActive(false);
    }

    public void StartGame(int level)
    {
        // Versus mode is on when there is no GameHandler or when it carries versus info.
        VersusMode = GameHandler.Instance == null || GameHandler.Instance.MiniGameVersusInfo != null;
        VersusUiRoot.VersusRoot.gameObject.SetActive(VersusMode);
        ScoreUIRoot.gameObject.SetActive(true);
        if (!VersusMode)
        {
            // Outside versus, the score UI is moved into the corner the versus panel would use.
            ScoreUIRoot.transform.localPosition = new Vector3(50, -100, 0);
        }
        
        _shootTimer = Random.Range(ShootCoolDownMin, ShootCoolDownMax);
        _specialTimer = Random.Range(SpecialCoolDownMin, SpecialCoolDownMax);

        SetSpeedsByLevel(level);
        InvaderPet.Instance.gameObject.SetActive(true);

        StartCoroutine(Introduction());
    }

    #region Difficult

    void SetSpeedsByLevel(int level)
    {
        // Difficulty rises linearly with level; for example, level 2 gives a speed of 0.2 + 0.04 =
        // 0.24 and a maximum cooldown of 0.4 - 0.2 = 0.2.
        CurrentMonstersSpeed += 0.02f * level;

        // The clamp keeps the maximum from dropping below the minimum; at level 5 the value 0.4 -
        // 0.5 = -0.1 becomes 0.1.
        ShootCoolDownMax = Mathf.Clamp(ShootCoolDownMax - 0.1f * level, ShootCoolDownMin, ShootCoolDownMax);
    }

    #endregion

    public bool IsGameOver()
    {
        return _gameOver;
    }

    IEnumerator Introduction()
    {
        InvaderInputManager invaderInputManager = InvaderPet.Instance.GetComponentInChildren<InvaderInputManager>();
        // Waits until the pet has finished its eased slide to the centre, then resets bonuses and
        // builds the level.
        yield return invaderInputManager.ForceInvaderStart();
        InvaderPet.Instance.ClearActiveBonuses();
        PlaceMonsters();
        PlaceDefenses();
    }

    public GameObject GetBonusPrefab(InvaderBonusType type)
    {
        // Returns the first prefab whose type matches, or null if none does.
        foreach(InvaderBonusGO bonus in BonusPrefab)
            if(bonus.BonusType == type)
                return bonus.gameObject;

        return null;
    }

    private void PlaceDefenses()
    {
        InvaderBloc[] blocs = DefenseSpawn.GetComponentsInChildren<InvaderBloc>();
        // Old blocks are removed first so that a rebuild does not stack on top of them.
        foreach (InvaderBloc bloc in blocs)
            Destroy(bloc.gameObject);
        int level = CommonMiniGameHandler.Instance.Level;
        // The level selects one of the block layouts in a cycle of five (level % 5).
        byte[,] pattern = InvaderBlocPatterns.Blocs[(byte)(level % 5)];
        float TargetRatio = 0.75f;
        float ScreenRatio = (float)UnityEngine.Screen.width / (float)UnityEngine.Screen.height;
        // Sizes scale with the screen aspect relative to 3:4; for example, a 1080x1920 screen
        // gives 0.5625 / 0.75 = 0.75.
        float resizeRatio = ScreenRatio / TargetRatio;

        for (int y = 0; y < pattern.GetLength(0); ++y)
        {
            for (int x = 0; x < pattern.GetLength(1); ++x)
            {
                byte type = pattern[y, x];
                if (type == 0)
                    continue;
                // The value y + x names the block and sets its depth, so blocks further down and
                // to the right draw in front.
                int num = y + x;

                if (type > 0)
                {
                    GameObject bloc = Instantiate(InvaderdefenseBlockPrefab);
                    bloc.name = "Bloc" + num;
                    bloc.transform.SetParent(DefenseSpawn);
                    bloc.transform.localScale = resizeRatio * bloc.transform.localScale;
                    float size = bloc.GetComponent<Collider2D>().bounds.size.x;
                    // Columns are centred on the spawn: column 0 sits at -3.5 sizes and column 7
                    // at +3.5 sizes, while row 0 of the pattern becomes the highest row.
                    bloc.transform.localPosition = new Vector3(
                        size * x + (size / 2f) - 4f * size, size * (pattern.GetLength(0) - y - 1), -0.1f * num
                    );
                }
            }
        }
    }

    private void PlaceMonsters()
    {
        AudioManager.Play("event:/GAME/Invader/GAM_Invader_MobAppearing");
        _currentDeltaX = 0;
        MonstersSpawn.transform.position = _monsterSpawnInitPos;
        List<List<int>> pattern = InvaderPatternMonster.GetPattern(CommonMiniGameHandler.Instance.Level);
        // The grid width comes from the first row, so no later row may be longer than it.
        _monsters = new GameObject[pattern.Count, pattern[0].Count];
        float TargetRatio = 0.75f;
        float ScreenRatio = (UnityEngine.Screen.width) / (float)UnityEngine.Screen.height;
        float resizeRatio = ScreenRatio / TargetRatio;
        // Rows are spawned from the bottom of the pattern up, and a negative cell means an empty
        // slot.
        for (int y = pattern.Count - 1; y >= 0; --y)
        {
            for (int x = 0; x < pattern[y].Count; ++x)
            {
                int type = pattern[y][x];
                if (type < 0)
                    continue;

                monsterTotalCount++;
                GameObject monster = Instantiate(MonstersPrefab[type]);
                monster.transform.localScale = resizeRatio * monster.transform.localScale;

                BoxCollider2D monsterSize = monster.GetComponent<BoxCollider2D>();
                InvaderMonster invaderMonster = monster.GetComponent<InvaderMonster>();

                invaderMonster.X = x;
                invaderMonster.Y = y;

                // Every monster shares the handler's pool, so enemy bullets are reused rather than
                // created.
                invaderMonster.BulletObjectPooler = BulletObjectPooler;

                monster.transform.SetParent(MonstersSpawn);

                float distX; var distX_1 = monsterSize.bounds;
                var distX_2 = distX_1.size;
                distX = distX_2.x;
                float distY; var distY_1 = monsterSize.bounds;
                var distY_2 = distY_1.size;
                distY = distY_2.x;
                // Column 0 starts four cell widths left of the spawn (8 / 2 = 4 when the line
                // length is 8), and row 0 is placed at the top.
                float posX = x * distX - (MonsterLineLenght / 2) * distX;
                float posY = (pattern.Count - y - 1) * distY;

                monster.transform.localPosition = new Vector3(posX, posY, monster.transform.position.z);
                _monsters[y, x] = monster;
                _monstersShooters.Add(invaderMonster);
            }
        }
    }

    void Update()
    {
        // Nothing advances before the shared handler starts the game or after it ends.
        if (!CommonMiniGameHandler.Instance.GameStarted || CommonMiniGameHandler.Instance.IsGameOver())
            return;

        if (VersusMode)
        {
            m_versusTimer -= Time.deltaTime;
            if (m_versusTimer < 0)
            {
                // Running out of time in versus counts as a win.
                CommonMiniGameHandler.Instance.OnGameOver(true);
            }

            // The timer is kept at zero so that the label and the end bonus never go negative.
            m_versusTimer = Mathf.Max(m_versusTimer, 0);

            System.TimeSpan time = System.TimeSpan.FromSeconds(m_versusTimer);
            string timeText = string.Format("{0:D2}", time.Seconds);
            VersusUiRoot.VersusTimerLabel.text = timeText;
        }

        UpateMonstersPosition();

        // When the shot timer expires, a random shooter fires and the next delay is rolled.
        if (_shootTimer >= 0)
            _shootTimer -= Time.deltaTime;
        else
        {
            RandomMonsterShoot();
            // The minimum cooldown rises by 0.1 for each shooter fewer than one line's worth,
            // clamped to the maximum; for example, 5 shooters left gives 0.1 + 0.3 = 0.4. The rise
            // compounds on every shot.
            ShootCoolDownMin = Mathf.Clamp(ShootCoolDownMin + (0.1f * (MonsterLineLenght - _monstersShooters.Count)), ShootCoolDownMin, ShootCoolDownMax);
            _shootTimer = Random.Range(ShootCoolDownMin, ShootCoolDownMax);
        }

        if (_specialTimer >= 0)
            _specialTimer -= Time.deltaTime;
        else
        {
            SpawnSpecialMonster();
            _specialTimer = Random.Range(SpecialCoolDownMin, SpecialCoolDownMax);
        }
    }

    private void SpawnSpecialMonster()
    {
        GameObject superMonster = Instantiate(SpecialMonsterPrefab);
    }

    /// <summary>
    /// Picks one living shooter with equal odds.
    /// </summary>
    private void RandomMonsterShoot()
    {
        if (_monstersShooters.Count == 0)
            return;

        int idx = Random.Range(0, _monstersShooters.Count);
        InvaderMonster monster = _monstersShooters[idx];

        monster.Shoot();
    }
    private Vector3 m_leftBorder;
    private Vector3 m_rightBorder;

    private void UpateMonstersPosition()
    {
        // With no shooters left, the game is already won and the formation stops.
        if (_monstersShooters.Count == 0)
            return;
        {
            GameObject monster;
            GameObject[,] monsters = _monsters;
            int rows = monsters.GetLength(0);
            int columns = monsters.GetLength(1);
            bool directionChanged = false;
            // The first live monster found past the border in the current direction flips the
            // direction and drops the formation by 0.25; the flag stops the scan so it happens
            // once per frame.
            for (int y = 0; y < rows && !directionChanged; ++y)
            {
                for (int x = 0; x < columns; ++x)
                {
                    monster = monsters[y, x];
                    if (monster == null)
                        continue;

                    InvaderMonster mo = monster.GetComponentInChildren<InvaderMonster>();
                    if (mo == null)
                        continue;

                    if (_toLeft && mo.GetComponent<BoxCollider2D>().bounds.min.x < m_leftBorder.x ||
                        !_toLeft && mo.GetComponent<BoxCollider2D>().bounds.max.x > m_rightBorder.x)
                    {
                        _toLeft = !_toLeft;
                        MonstersSpawn.transform.Translate(Vector3.down * 0.25f);
                        directionChanged = true;
                        break;
                    }
                }
            }

            // Destroyed entries are skipped; if any monster sinks to the defense line, the game is
            // lost.
            for (int idx = 0; idx < _monstersShooters.Count; ++idx)
            {
                if (_monstersShooters[idx] == null)
                    continue;

                var position = _monstersShooters[idx].transform.position;
                if (position.y <= DefenseSpawn.transform.position.y)
                {
                    CommonMiniGameHandler.Instance.OnGameOver(false);
                    return;
                }
            }
            // The horizontal step is speed times frame time, negative when the formation moves
            // left.
            float deltaX = (_toLeft ? -1 : 1) * (Time.deltaTime * CurrentMonstersSpeed);
            _currentDeltaX += deltaX;

            MonstersSpawn.Translate(Vector3.right * deltaX);
        }
    }

    public void OnSpecialMonsterKilled(InvaderMonsterSpecial monster)
    {
        AddScore(monster.Score);
        if (AchievementManager.Instance != null)
            AchievementManager.Instance.UpdateAchievementValue(AchievementEvent.Monsters, 1);
    }

    private void AddScore(int score)
    {
        int addedScore = score;
        // The shared score never drops below zero.
        CommonMiniGameHandler.Instance.Score = Mathf.Max(CommonMiniGameHandler.Instance.Score + addedScore, 0);

        _scoreWithoutLifeLost += score;
        // Only one achievement step is granted per call, and the excess carries over; for example,
        // a total of 2300 grants one step and leaves 300.
        if (_scoreWithoutLifeLost >= 2000)
        {
            if (AchievementManager.Instance != null)
                AchievementManager.Instance.UpdateAchievementValue(AchievementEvent.SafeScore, 1);

            _scoreWithoutLifeLost -= 2000;
        }

        if (AchievementManager.Instance != null)
            AchievementManager.Instance.UpdateAchievementValue(AchievementEvent.Score, addedScore);
    }

    public void OnMonsterKilled(InvaderMonster monster)
    {
        // Each kill speeds up the formation by about 0.057 units per second.
        CurrentMonstersSpeed += 0.4f / 7f;

        if (_monstersShooters.Contains(monster))
            _monstersShooters.Remove(monster);

        // Coins drop only outside versus mode, one per coin the monster gives.
        if (!InvaderGameHandler.Instance.VersusMode)
        for (int i = 0; i < monster.CoinGiven; i++)
        {
            OnCoinGain(monster.gameObject.transform.position);
        }

        // The grid cell is cleared so that the border scan and GetMonsterCount skip this monster.
        _monsters[monster.Y, monster.X] = null;
        AddScore(monster.Score);

        // The last shooter killed wins the game.
        if (_monstersShooters.Count == 0)
        {
            CommonMiniGameHandler.Instance.OnGameOver(true);
        }
    }

    private void OnCoinGain(Vector3 position)
    {
        AudioManager.Play("event:/GUI/GAM_Invader_Coin");
        // The coin is placed under a fresh empty container set at depth 1.
        var container = new GameObject();
        container.transform.localPosition = new Vector3(position.x, position.y, 1f);
        GameObject coin = Instantiate(CoinPrefab, position, Quaternion.identity);
        coin.transform.SetParent(container.transform);
    }

    private int GetMonsterCount()
    {
        int count = 0;
        {
            GameObject monster;
            GameObject[,] monsters = _monsters;
            int rows = monsters.GetLength(0);
            int columns = monsters.GetLength(1);
            for (int y = 0; y < rows; ++y)
            {
                for (int x = 0; x < columns; ++x)
                {
                    monster = monsters[y, x];
                    if (monster != null)
                        ++count;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Runs only once per game because of the _gameOver guard; a versus win adds ten points for
    /// each remaining second, so 12.5 s left gives 125 points.
    /// </summary>
    public IEnumerator OnGameOver(bool win)
    {
        if (_gameOver)
            yield break;
        _gameOver = true;
        if (win)
        {
            if (VersusMode)
            {
                AddScore((int)(m_versusTimer * 10));
            }
            yield return new WaitForSeconds(3);
        }
        else
        {
            yield return new WaitForSeconds(1);
        }

        // Winning with no defense blocks left grants its own achievement.
        if (InvaderBloc.Count <= 0)
        {
            if (win)
                AchievementManager.Instance.UpdateAchievementValue(AchievementEvent.InvaderNoDefense, 1);
        }

        // Completion is the fraction of monsters killed; for example, 24 of 30 gives 0.8, while
        // versus always reports 0.5.
        CommonMiniGameHandler.Instance.LevelCompletion = VersusMode ? 0.5f : (monsterTotalCount - GetMonsterCount()) / (float)monsterTotalCount;
        EndGamePanel.SetActive(false);
        InvaderPet.Instance.gameObject.SetActive(false);
        yield return null;
    }

    public void Restart()
    {
        _gameOver = false;

        // Continuing grants one life and lifts the formation by 1 unit, the height of four border
        // drops.
        Life += 1;
        MonstersSpawn.Translate(Vector3.up * 4 * 0.25f);

        InvaderPet.Instance.gameObject.SetActive(true);
        InvaderPet.Instance.ResetShootTimer();
    }

    public void Clean()
    {
        _monstersShooters.Clear();

        Destroy(MonstersSpawn.gameObject);
        Destroy(InvaderPet.Instance.gameObject);
        Destroy(DefenseSpawn.gameObject);
    }

    public void OnPetTouchedByBullet()
    {
        // Losing a life also resets the score streak and costs 100 points; reaching zero lives
        // loses the game.
        Life -= 1;
        _scoreWithoutLifeLost = 0;
        AddScore(-100);

        if (Life <= 0)
        {
            CommonMiniGameHandler.Instance.OnGameOver(false);
        }
    }

    /// <summary>
    /// Shuffled queue of bonus indexes, consumed from the front.
    /// </summary>
    List<int> m_bonusOrder = new List<int>();

    public GameObject GetBonus()
    {
        // When the queue is empty, it is refilled with a random order of all the bonus indexes, so
        // each type comes out once before any repeats.
        if (m_bonusOrder.Count == 0)
        {
            var allbonuses = new List<int>();
            for (int i = 0; i < BonusPrefab.Count; ++i)
                allbonuses.Add(i);

            while (allbonuses.Count > 0)
            {
                int index = (int)(Random.value * allbonuses.Count);
                m_bonusOrder.Add(allbonuses[index]);
                allbonuses.RemoveAt(index);
            }
        }

        var typeIndex = m_bonusOrder[0];
        m_bonusOrder.RemoveAt(0);

        return Instantiate(BonusPrefab[typeIndex].gameObject);
    }
}
