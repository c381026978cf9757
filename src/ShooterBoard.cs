/*
 * Runs the scrolling backdrop and spawning for the shooter mini-game. Update only works once the
 * shared game handler reports a started, unfinished game. It advances a private clock,
 * _relativeTime, scaled by the local time factor and the current scroll speed. Deco, cloud and
 * asteroid spawns are scheduled as due dates on that clock, and each one is rescheduled right
 * after it fires. Bonuses and coins are spawned by the wave controller through callbacks handed
 * over in StartGame. The decos placed in Start are the only ones scattered over the whole screen;
 * later spawns enter above the top edge.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class ShooterBoard : MonoBehaviour {
    private const int DecoCountAtSTart = 20;
    private const float MinDecoDelay = 0.0f;
    private const float MaxDecoDelay = 1.0f;
    private const float MinObstacleDelay = 20.0f;
    private const float MaxObstacleDelay = 30.0f;
    private const float MinMonsterDelay = 5.0f;
    private const float MaxMonsterDelay = 10.0f;
    private const float MinBonusDelay = 20.0f;
    private const float MaxBonusDelay = 30.0f;
    private const float MinCoinDelay = 15.0f;
    private const float MaxCoinDelay = 50.0f;

    public static ShooterBoard Instance;
    private readonly List<ShooterMonster> Monsters = new List<ShooterMonster>();
    public List<GameObject> AsteroidPrefabs = new List<GameObject>();

    /// <summary>
    /// Spawn dates start at -1, and Update skips any date that is not positive. Asteroids therefore
    /// never spawn until StartGame calls UpdateObstacleSpawnDate.
    /// </summary>
    private float _decoSpawnDate = -1;
    private float _cloudSpawnDate = -1;
    private float _obstacleSpawnDate = -1;
    /// <summary>
    /// Holds every deco this board has spawned, so Update can stretch them each frame. Entries
    /// become null once Unity destroys the object, and Update then prunes them.
    /// </summary>
    private List<GameObject> m_decoList = new List<GameObject>();

    /// <summary>
    /// Local time multiplier, set from outside through SetDT. It scales the spawn clock, the wave
    /// controller's advance and the versus timer in ShooterGameHandler.
    /// </summary>
    private float m_localDT = 1.0f;

    private float _relativeTime;

    private Vector3 _screenSize;

    public ShooterWaveControler WaveControler;

    public List<GameObject> BonusPrefab;

    public bool CoinMagnetActive;
    public GameObject CoinPrefab;
    public GameObject DecoPrefab;

    public GameObject CloudPrefab;

    public List<GameObject> MonstersPrefab;
    public List<GameObject> BossesPrefab;

    /// <summary>
    /// Singleton guard: a second board destroys its own GameObject, so Instance always points to
    /// the first one.
    /// </summary>
    private void Awake() {
        if (Instance != null) {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    private void Start() {
        // Converts the top-right screen corner to world space. GetRandomSpawnPosition treats the
        // result as the half-width and half-height of the play area.
        _screenSize = Camera.main.ScreenToWorldPoint(
            new Vector3(Screen.width, Screen.height, 0));
        // Pre-fills the screen with 20 decos. Passing true lets them appear anywhere vertically
        // instead of only above the top edge.
        for (var i = 0; i < DecoCountAtSTart; i++)
            AddDeco(true);
        UpdateDecoSpawnDate();
        UpdateCloudSpawnDate();
        WaveControler.HideProgress();
    }

    public float GetCompletion() {
        return WaveControler.GetCompletion();
    }

    public void SetDT(float dt) {
        m_localDT = dt;
    }

    public float GetLocalDT() {
        return m_localDT;
    }

    public void StartGame() {
        UpdateObstacleSpawnDate();
        WaveControler.Initialise(AddBonus, AddCoin);
    }

    private void UpdateObstacleSpawnDate() {
        // The delay is 20 to 30 units of board time, plus a level-based bonus.
        _obstacleSpawnDate = _relativeTime + Random.Range(MinObstacleDelay,
            MaxObstacleDelay) + GetObstacleDelayPerLevel();
    }

    private void UpdateDecoSpawnDate() {
        _decoSpawnDate = _relativeTime + Random.Range(MinDecoDelay,
            MaxDecoDelay);
    }

    private void UpdateCloudSpawnDate() {
        // Clouds are due every 10 to 20 units of board time (0.5 to 1.0 times 20).
        _cloudSpawnDate = _relativeTime + Random.Range(0.5f, 1.0f) * 20f;
    }

    /// <summary>
    /// Higher levels give a shorter extra delay. Without a GameHandler the bonus is 2. Integer
    /// division on the level: level 3 gives (10-3)/5 = 1, and level 5 gives 1.
    /// </summary>
    private float GetObstacleDelayPerLevel() {
        if (GameHandler.Instance == null)
            return 2;
        return (10 - GameHandler.Instance.MiniGameLevel) / 5;
    }

    private void AddDeco(bool start = false) {
        // One random factor drives size, opacity and speed together, so bigger decos are also more
        // opaque and faster.
        var scaleFactor = Random.Range(0.0f, 1.0f);
        var ball = Instantiate(DecoPrefab);
        // Scale changes by -0.4 to +0.4 around the prefab's scale. For example, scaleFactor 0.25
        // gives 0.4 * (0.5 - 1) = -0.2 on each axis.
        ball.transform.localScale += 0.4f * Vector3.one * (scaleFactor * 2 - 1);
        ball.transform.localRotation *=
            new Quaternion(0, 0, Random.Range(0, 360), 0);

        ((SpriteRenderer) ball.GetComponent("SpriteRenderer")).material.color =
            new Color(1, 1, 1, 0.6f + scaleFactor * 0.4f);
        // Adds 0 to 10 units (MaxMonsterDelay is 10) to the prefab's base speed.
        ball.GetComponent<RunnerObstacle>().Speed +=
            MaxMonsterDelay * scaleFactor;

        var baseMonsterBounds =
            ball.GetComponent<SpriteRenderer>().bounds;
        ball.transform.position = GetRandomSpawnPosition(baseMonsterBounds, 2f, start);
        m_decoList.Add(ball);
    }

    private void AddCloud(bool start = false) {
        var scaleFactor = Random.Range(0.0f, 1.0f);
        var cloud = Instantiate(CloudPrefab);
        var scale = 1.2f + Random.value * 0.2f;
        Vector3 newScale = scale * Vector3.one + new Vector3(0f, Random.value * 0.1f);
        // Flips the cloud horizontally on about half of the spawns, by giving it a negative x
        // scale.
        newScale.x = newScale.x * Mathf.Sign(Random.value - 0.5f);
        cloud.transform.localScale = newScale;
        cloud.GetComponent<RunnerObstacle>().Speed +=
            MaxMonsterDelay * scaleFactor;

        var baseMonsterBounds =
            cloud.GetComponent<SpriteRenderer>().bounds;
        // Clouds always spawn at x = 0, y = 10, whatever their bounds.
        cloud.transform.position = new Vector3(0, MaxMonsterDelay, 0);
    }

    private void AddBonus() {
        // Works on a copy, so removing rejected entries leaves BonusPrefab untouched.
        var allBonuses = BonusPrefab.ToList();
        GameObject bonus = null;
        var found = false;

        // Draws random bonus prefabs and asks ShooterBonus whether that type is needed. Rejected
        // ones are dropped, so each type is tried at most once. If none is needed, or the list is
        // empty, nothing spawns.
        while (!found && allBonuses.Count > 0) {
            bonus = allBonuses[Random.Range(0, allBonuses.Count)];
            var bonusShip =
                ShooterBonus.CreatBonusFromType(bonus
                    .GetComponent<RunnerObstacle>().BonusType);
            if (bonusShip.IsNeeded()) {
                found = true;
            }
            else {
                allBonuses.Remove(bonus);
            }
        }

        if (!found) return;
        var random = Instantiate(bonus);

        var baseBonusBounds = random.GetComponent<Collider2D>().bounds;
        random.transform.position = GetRandomSpawnPosition(baseBonusBounds, -2f);
    }

    private void AddAsteroid() {
        // Difficulty is 1 + level/3 with integer division, clamped to 3, and 2 when there is no
        // GameHandler. Level 6 gives 3. Truncating the random float means higher levels reach
        // later entries of AsteroidPrefabs.
        float difficulty = Mathf.Clamp(1 + (GameHandler.Instance==null? 1:GameHandler.Instance.MiniGameLevel / 3), 0, 3);
        var asteroid = Instantiate(AsteroidPrefabs[(int) Random.Range(0, difficulty)]);
        // Asteroids only move randomly once the common handler's level is above 1.
        asteroid.GetComponent<RunnerObstacle>().RandomMove =
            CommonMiniGameHandler.Instance.Level > 1;
        var asteroidBounds = ((BoxCollider2D) asteroid.GetComponent("BoxCollider2D"))
            .bounds;
        asteroid.transform.position = GetRandomSpawnPosition(asteroidBounds);
    }

    private void AddCoin() {
        // No coins spawn in versus mode.
        if (ShooterGameHandler.Instance.VersusMode) return;

        var coin = Instantiate(CoinPrefab);

        var coinBounds = coin.GetComponent<SpriteRenderer>().bounds;
        var basePosition = GetRandomSpawnPosition(coinBounds);
        coin.transform.position = basePosition;
        if (CoinMagnetActive)
            StartCoroutine(AttractCoin(coin));

        // Random.Range with ints excludes the maximum, so 2 or 3 extra coins are spawned. They are
        // stacked above the first coin at 1/3 unit spacing.
        var others = Random.Range(2, 4);
        for (var i = 0; i < others; i++) {
            var others_coin = Instantiate(CoinPrefab);
            others_coin.transform.position = basePosition + Vector3.up * (i + 1) / 3;
            if (CoinMagnetActive)
                StartCoroutine(AttractCoin(others_coin));
        }
    }


    /// <summary>
    /// Waits half a second, then pulls the coin toward the pet at 10 units per second, one step per
    /// frame. The loop stops as soon as the coin or the pet no longer exists.
    /// </summary>
    private IEnumerator AttractCoin(GameObject coinGo) {
        yield return new WaitForSeconds(0.5f);
        while (coinGo != null && ShooterPet.Instance != null) {
            var step = MaxMonsterDelay * Time.deltaTime;
            coinGo.transform.position = Vector3.MoveTowards(
                coinGo.transform.position, ShooterPet.Instance.transform.position, step);
            yield return new WaitForEndOfFrame();
        }
    }

    private void Update() {
        if (!CommonMiniGameHandler.Instance.GameStarted ||
            CommonMiniGameHandler.Instance.IsGameOver()) return;
        // Board time grows 10 times faster than scaled seconds, multiplied by the vertical speed.
        // With local DT 1 and speed 0.9, it gains 9 units per second, so a 20-unit obstacle delay
        // lasts about 2.2 seconds.
        _relativeTime += m_localDT * Time.deltaTime * MaxMonsterDelay *
                         ShooterGameHandler.Instance.CurrentSpeed.y;

        if (_obstacleSpawnDate > 0 && _obstacleSpawnDate < _relativeTime) {
            AddAsteroid();
            UpdateObstacleSpawnDate();
        }

        if (_decoSpawnDate > 0 && _decoSpawnDate < _relativeTime) {
            AddDeco();
            UpdateDecoSpawnDate();
        }

        if (_cloudSpawnDate > 0 && _cloudSpawnDate < _relativeTime) {
            AddCloud();
            UpdateCloudSpawnDate();
        }

        WaveControler.Advance(Time.deltaTime * m_localDT);

        // Walks the list backwards so that removing destroyed entries does not skip the next one.
        for (var i = m_decoList.Count - 1; i >= 0; --i) {
            var deco = m_decoList[i];
            if (deco == null) {
                m_decoList.Remove(deco);
                continue;
            }

            var scaleFactor = deco.transform.localScale.x;
            // Stretches each deco vertically by max(SpeedFactor * 2 * timeScale, 1) relative to
            // its x scale. With SpeedFactor 1 and timeScale 1, a deco of width 0.8 gets height
            // 1.6, which gives a speed-streak effect.
            deco.transform.localScale = new Vector3(scaleFactor,
                scaleFactor * Mathf.Max(
                    ShooterGameHandler.Instance.SpeedFactor * 2f * Time.timeScale, 1f),
                scaleFactor);
        }
    }

    /// <summary>
    /// Keeps the object's full width inside the horizontal range. At start the y value is anywhere
    /// on screen; otherwise the object is placed above the top edge, offset by its bounds' minimum
    /// y.
    /// </summary>
    private Vector3 GetRandomSpawnPosition(Bounds bounds, float z = -2f, bool start = false) {
        return new Vector3(
            Random.Range(-_screenSize.x + bounds.size.x,
                _screenSize.x - bounds.size.x),
            start ? Random.Range(-_screenSize.y, _screenSize.y) : _screenSize.y - bounds.min.y,
            z);
    }

    /// <summary>
    /// Starts each monster's kill coroutine and then clears the list. When the monsters are later
    /// destroyed, their OnMonsterDestroy calls find nothing left to remove.
    /// </summary>
    public void DestroyAllMonsters() {
        for (var i = Monsters.Count - 1; i >= 0; i--) {
            var monster = Monsters[i];
            monster.SpawnExplosion();
            StartCoroutine(monster.KillMonster());
        }

        Monsters.Clear();
    }

    /// <summary>
    /// Called from ShooterMonster.OnDestroy, so destroyed monsters leave the list.
    /// </summary>
    public void OnMonsterDestroy(ShooterMonster shooterMonster) {
        Monsters.Remove(shooterMonster);
    }
}
