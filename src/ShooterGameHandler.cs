/*
 * Controls one shooter session: speed setup, the intro, versus mode, combo scoring, slow-motion
 * and the end-of-game sequences. ShooterBoard and the wave controller drive the play, while this
 * handler turns monster kills and hits into combo and score. It also ramps Time.timeScale, pushes
 * completion to the common handler and ends the game when the waves are over or the versus timer
 * runs out. StartGame must run after Start, because it relies on the board found there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pelnerix.OMG.Audio;
using DG.Tweening;
using UnityEngine;

public class ShooterGameHandler : MonoBehaviour, IMiniGameHandler {
    public GameObject Planet;
    public GameObject ShieldPrefab;
    public GameObject ShieldFreezPrefab;
    public GameObject EnemyBulletPrefab;
    public static ShooterGameHandler Instance;

    [HideInInspector] public Vector3 CurrentSpeed;


    [HideInInspector] public int Combo = 1;

    /// <summary>
    /// Score gained since the pet last lost a life. The life-change handler registered in Start
    /// resets it to zero.
    /// </summary>
    [HideInInspector] private float _scoreWithoutLifeLost = 0;
    private float _comboTimer;
    private float _comboDuration = 2f;
    private bool _slowDownMode;
    private ShooterBoard _board;
    private Vector3 _planetStartPosition;
    private bool _gameOver = false;
    private bool _isEnding = false;

    public GameObject ExplosionPrefab;

    // VERSUS
    [Header("UI")] public VersusUIRoot UIRootVersus;
    public GameObject PetView;
    public List<GameObject> HeartNonVersus;
    public bool VersusMode = false;
    /// <summary>
    /// The versus countdown in seconds. It is reduced by the board's local DT and clamped at zero.
    /// </summary>
    private float VersusModeTimer = 60.0f;

    public float BaseSpeed = 0.4f;
    public float SpeedPerLevel = 0.05f;
    public float SpeedFactor = 1;

    public float GetComboTimerRatio() {
        return _comboTimer / _comboDuration;
    }

    private void Awake() {
        if (Instance != null) {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    /// <summary>
    /// With no GameHandler the level defaults to 10. Speed then becomes 0.4 + 10 * 0.05 = 0.9,
    /// which SetSpeed keeps within 0.4 to 1.6.
    /// </summary>
    private void Start() {
        CurrentSpeed = BaseSpeed * Vector3.one;

        UIRootVersus.VersusRoot.SetActive(false);
        PetView.gameObject.SetActive(false);
        var level = GameHandler.Instance == null
            ? 10
            : GameHandler.Instance.MiniGameLevel;
        SetSpeed(BaseSpeed + level * SpeedPerLevel);
        SlowDownMode(false);
        _board = FindObjectOfType<ShooterBoard>();
        ShooterPet.Instance.gameObject.SetActive(false);

        ShooterPet.Instance.OnLifeChanged += (oldLife, newLife) => {
            if (newLife < oldLife) {
                _scoreWithoutLifeLost = 0;
            }
        };
    }

    public void StartGame(int level) {
        // Versus mode is on whenever there is no GameHandler or it carries versus info. It gives
        // the pet 2 default lives and forces the mini-game level to 9.
        VersusMode = GameHandler.Instance==null || GameHandler.Instance.MiniGameVersusInfo != null;
        if (Instance.VersusMode) {
            ShooterPet.Instance.ChangeDefaultLife(2);
            if (GameHandler.Instance != null)
                GameHandler.Instance.MiniGameLevel = 9;
        }

        UIRootVersus.VersusRoot.SetActive(VersusMode);
        PetView.gameObject.SetActive(!VersusMode);

        _board.StartGame();
        ShooterPet.Instance.gameObject.SetActive(true);
        StartCoroutine(Introduction());

        if (VersusMode) {
            foreach (var heart in HeartNonVersus) {
                heart.SetActive(false);
            }
        }
    }

    public bool IsEnding() {
        return _isEnding;
    }

    public bool IsGameOver() {
        return _gameOver;
    }

    /// <summary>
    /// Places the pet at the input manager's start position and forces the shooter start. It waits
    /// until input reports started, then turns on slow-down mode.
    /// </summary>
    private IEnumerator Introduction() {
        var petInput =
            ShooterPet.Instance.GetComponentInChildren<RunnerInputManager>();
        ShooterPet.Instance.transform.position = petInput.StartPos;
        petInput.Started = false;
        petInput.ForceShooterStart();
        while (!petInput.Started) yield return new WaitForEndOfFrame();

        SlowDownMode(true);
    }

    private void Update() {
        if (!CommonMiniGameHandler.Instance.GameStarted ||
            CommonMiniGameHandler.Instance.IsGameOver()) return;

        UIRootVersus.VersusRoot.SetActive(VersusMode);
        PetView.gameObject.SetActive(!VersusMode);
        if (!VersusMode) // stop animation dirty but working
            PetView.GetComponentInChildren<PetAnimation>().SetIdleEnable(false);

        if (VersusMode) {
            // Runs the countdown on scaled, board-local time. The label shows only the seconds
            // part of the TimeSpan as two digits, so 45.7 seconds shows "45".
            VersusModeTimer -= Time.deltaTime * ShooterBoard.Instance.GetLocalDT();
            if (VersusModeTimer < 0.0f) {
                CommonMiniGameHandler.Instance.OnGameOver(true);
            }

            VersusModeTimer = Mathf.Max(VersusModeTimer, 0.0f);

            TimeSpan time = TimeSpan.FromSeconds(VersusModeTimer);
            string str = string.Format("{0:D2}",
                time.Seconds);
            UIRootVersus.VersusTimerLabel.text = str;
        }

        // The common handler gets real wave completion in normal mode and a fixed 0.5 in versus.
        CommonMiniGameHandler.Instance.LevelCompletion =
            !VersusMode ? ShooterBoard.Instance.GetCompletion() : 0.5f;

        // The combo window drains at full speed unless the wave state is the enum default, in
        // which case it drains at a tenth of the speed. Once the timer is not positive, the combo
        // resets to 1.
        if (_comboTimer > 0)
            _comboTimer -= Time.deltaTime *
                           (ShooterBoard.Instance.WaveControler.state !=
                            default(WaveControlerState)
                               ? 1
                               : 0.1f);
        else Combo = 1;

        // Re-applied every frame because each call only moves timeScale by one small step toward
        // its target.
        SlowDownMode(_slowDownMode);

        if (ShooterBoard.Instance.WaveControler.IsOver()) {
            CommonMiniGameHandler.Instance.OnGameOver(true);
            return;
        }
    }

    private void OnScoreUpdate(float deltaScore) {
        var previousScore = (int) CommonMiniGameHandler.Instance.Score;
        CommonMiniGameHandler.Instance.Score += deltaScore;
        _scoreWithoutLifeLost += deltaScore;
        var difference =
            (int) (CommonMiniGameHandler.Instance.Score - previousScore);
        // every 2000 points scored without losing a life count once
        if (_scoreWithoutLifeLost >= 2000) {
            if (AchievementManager.Instance != null) {
                AchievementManager.Instance.UpdateAchievementValue(
                    AchievementEvent.SafeScore, 1);
            }

            _scoreWithoutLifeLost -= 2000;
        }

        if (AchievementManager.Instance != null) {
            AchievementManager.Instance.UpdateAchievementValue(
                AchievementEvent.Score, difference);
        }
    }


    /// <summary>
    /// Slows time only while the wave is FIGHTING. Each call lowers timeScale by fixedDeltaTime, or
    /// raises it by four times that otherwise, always clamped to 0.25 to 1. With fixedDeltaTime
    /// 0.02, falling from 1 to 0.25 takes about 38 calls, while recovering takes about 10.
    /// </summary>
    public void SlowDownMode(bool enable) {
        // can't move if time is freeze in game over 
        if (Time.timeScale == 0f) return;

        _slowDownMode = enable;
        if (enable && ShooterBoard.Instance.WaveControler.state ==
            WaveControlerState.FIGHTING) {
            Time.timeScale = Mathf.Clamp(
                Time.timeScale - Time.fixedDeltaTime,
                0.25f, 1);
        } else {
            Time.timeScale = Mathf.Clamp(
                Time.timeScale + 4.0f * Time.fixedDeltaTime,
                0.25f, 1);
        }
    }

    public void OnMonsterKilled() {
        if (AchievementManager.Instance != null) {
            AchievementManager.Instance.UpdateAchievementValue(
                AchievementEvent.Monsters, 1);
        }

        // Combo is raised before scoring, so the first kill after a reset scores 10 * 2 = 20. The
        // Combo achievement counts once, on reaching exactly 10.
        Combo++;
        if (Combo == 10 && AchievementManager.Instance != null) {
            AchievementManager.Instance.UpdateAchievementValue(
                AchievementEvent.Combo, 1);
        }

        _comboTimer = _comboDuration;
        var scoreInc = 10 * Combo;
        OnScoreUpdate(scoreInc);
    }

    public void OnMonsterHit() {
        _comboTimer = _comboDuration;
    }

    public void OnPetHit() {
        // A negative timer makes the next Update reset Combo to 1.
        _comboTimer = -1;
    }


    public IEnumerator OnGameOver(bool win) {
        _gameOver = true;
        SlowDownMode(false);
        // Time is set to full speed so the end sequences play at normal speed, whatever the
        // slow-down ramp left.
        Time.timeScale = 1;
        if (win) {
            yield return StartCoroutine(PlayEnd());
        } else {
            yield return StartCoroutine(PlayDestruction());
        }
    }

    /// <summary>
    /// Clears the pet's bonuses and kills every tracked monster. The pet moves to the origin, then
    /// rises 2 units while shrinking to zero. _isEnding stays true for the whole 4 seconds.
    /// </summary>
    private IEnumerator PlayEnd() {
        _isEnding = true;
        var pet = ShooterPet.Instance;
        pet.ClearBonuses();
        ShooterBoard.Instance.DestroyAllMonsters();

        var petTransform = pet.gameObject.transform;
        petTransform.DOMove(Vector3.zero, 1);
        yield return new WaitForSeconds(1.0f);

        petTransform.DOMove(Vector3.up * 2, 2.0f);
        petTransform.DOScale(Vector3.zero, 2.0f);
        yield return new WaitForSeconds(3.0f);
        _isEnding = false;
    }

    private IEnumerator PlayDestruction() {
        AudioManager.Play("event:/GAME/Bulb-Attack/GAM_Bulb_DeathPlayer");

        var scale = 1.0f;
        var pet = ShooterPet.Instance;

        var petTransform = pet.gameObject.transform;
        petTransform.DOMove(petTransform.position + Vector3.up * 4, 2);
        // Five explosions grow from scale 1.2 to 2.0, spaced 0.3 seconds apart, while the pet
        // rises 4 units.
        for (var i = 0; i < 5; ++i) {
            scale = Mathf.Min(4.0f, scale + 0.2f);
            SpawnRandomExplosionOnPet(scale);
            yield return new WaitForSeconds(0.3f);
        }

        // A circle scale of 0 removes the random offset, so the last, scale-4 explosion is centred
        // on the pet.
        SpawnRandomExplosionOnPet(4.0f, 0.0f);
        yield return new WaitForSeconds(.5f);
        ShooterPet.Instance.gameObject.SetActive(false);
    }

    public void Restart() {
        _gameOver = false;
        ShooterPet.Instance.OnHeartBonus();
        ShooterPet.Instance.gameObject.SetActive(true);
        StartCoroutine(Introduction());
    }

    public void Clean() {
        ShooterBoard.Instance.WaveControler.HideMobs();
        Destroy(ShooterPet.Instance.gameObject);
    }

    /// <summary>
    /// A circleScale of -1 is the default marker and means a 0.5 radius. The z term adds pet.z - 3
    /// to the pet's own z, so a pet at z = 0 gets explosions at z = -3.
    /// </summary>
    private void SpawnRandomExplosionOnPet(float scale = 1.0f,
        float circleScale = -1) {
        var pet = ShooterPet.Instance.gameObject;
        var randomCircle = UnityEngine.Random.insideUnitCircle *
                           (Mathf.Approximately(circleScale, -1f)
                               ? 0.5f
                               : circleScale);
        var position = pet.transform.position +
                       new Vector3(randomCircle.x, randomCircle.y,
                           pet.transform.position.z - 3);
        SpawnExplosion(position, scale);
    }

    public void SpawnExplosion(Vector3 position, float scale) {
        var explosion = Instantiate(ExplosionPrefab, position, Quaternion.identity);
        explosion.transform.localScale *= scale;
    }

    public void SetSpeed(float speed) {
        // The speed is clamped to BaseSpeed through 1.6 before SpeedFactor is applied. With
        // SpeedFactor 1, an input of 2.0 gives 1.6.
        speed = Mathf.Clamp(speed, BaseSpeed, 1.6f);
        CurrentSpeed.y = speed * SpeedFactor;
    }
}
