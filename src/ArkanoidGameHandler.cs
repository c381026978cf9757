/*
 * Runs one Arkanoid round as a singleton that bricks, bonuses and balls reach through Instance.
 * Start picks versus mode, lays out bricks from the level pattern and rolls the breaks until the
 * first bonus. After StartGame, Update drives the versus timer, life icons, the unlaunched ball,
 * the score label and timed-bonus expiry. OnBlockDestroyed raises Combo, ends the round when no
 * bricks remain and periodically drops a weighted random bonus. OnBallFall costs a life when the
 * last ball falls. ActiveBonuses is shared with ArkanoidBloc.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelnerix.OMG.Audio;
using UnityEngine;
using UnityEngine.UI;

public class ArkanoidGameHandler : MonoBehaviour, IMiniGameHandler
{
    public static ArkanoidGameHandler Instance;

    public GameObject ArkanoidBlocPrefab;

    public GameObject ArkanoidBallPrefab;

    public ArkanoidRacket ArkanoidRacket;

    public GameObject BonusBomb;
    public GameObject BonusHealth;
    public GameObject BonusMachineGun;
    public GameObject BonusMagnet;
    public GameObject BonusMultiballs;
    public GameObject BonusKama;
    public GameObject KamaKollectFx;

    public GameObject DestroyBallFX;

    public GameObject DestroyBonusFX;

    public GameObject Border;

    public Transform BorderParent;

    public bool SlowMode;

    [Header("UI")]
    public List<GameObject> LifeUI;

    public Text ScoreLabel;

    private bool _gameOver;

    public bool BallLaunched;

    public int BallsCount;

    /// <summary>
    /// These are relative weights, and OnBlockDestroyed divides by the sum of the allowed keys, so
    /// they need not add to 1. Versus mode removes Kama.
    /// </summary>
    private readonly Dictionary<ArkanoidBonusType, float> BonusDropRates = new Dictionary<ArkanoidBonusType, float>
    {
        { ArkanoidBonusType.Bomb, .1f },
        { ArkanoidBonusType.MachineGun, .125f },
        { ArkanoidBonusType.Life, .225f },
        { ArkanoidBonusType.Kama, .35f },
        { ArkanoidBonusType.MultiBalls, .2f }
    };

    /// <summary>
    /// Used instead once fewer than MinBonusBlocCount bricks remain.
    /// </summary>
    private readonly Dictionary<ArkanoidBonusType, float> EndBonusDropRates = new Dictionary<ArkanoidBonusType, float>
    {
        { ArkanoidBonusType.MachineGun, .5f },
        { ArkanoidBonusType.MultiBalls, .5f }
    };

    /// <summary>
    /// Maps a bonus type to its remaining amount: seconds for MachineGun, counted down each frame,
    /// and charges for Bomb, spent by ArkanoidBloc. UpdateActiveBonuses removes an entry once it is
    /// 0 or below.
    /// </summary>
    public readonly Dictionary<ArkanoidBonusType, float> ActiveBonuses = new Dictionary<ArkanoidBonusType, float>();

    public int _lifePoint = 3;

    private int _maxLifePoint = 3;

    private int _nextBonusBlocCount;

    public ArkanoidBall StartArkanoidBall;

    /// <summary>
    /// Starts at Kama, so the first drop is never a Kama. After that, the previous type is
    /// excluded, so no type drops twice in a row.
    /// </summary>
    private ArkanoidBonusType _lastBonusType = ArkanoidBonusType.Kama;

    private List<ArkanoidBonusType> _bonusesToRemove;

    public bool VersusMode;

    private int _blocCount;

    private int _totalBlocCount;

    private const int MinBonusBlocCount = 10;

    private const int MaxBonusBlocCount = 20;

    public Collider2D LeftCollider2D;

    public Collider2D RightCollider2D;

    public GameObject VersusUI;

    public GameObject NormalUI;

    public Text VersusTimer;

    public int Combo;

    private bool _gameStarted;

    private float VersusDuration = 60f;

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    void Start()
    {
        VersusMode = GameHandler.Instance != null && GameHandler.Instance.MiniGameVersusInfo != null;
        VersusTimer.gameObject.SetActive(VersusMode);
        VersusUI.SetActive(VersusMode);
        NormalUI.SetActive(!VersusMode);
        if (VersusMode)
        {
            BonusDropRates.Remove(ArkanoidBonusType.Kama);

        }
        RefreshNextBonusBlocCount();
        PlaceBlocs();
        UpdateScore();
    }

    private void RefreshNextBonusBlocCount()
    {
        // With fewer than MinBonusBlocCount bricks left, both expressions reduce to min =
        // _blocCount and max = _blocCount + 10. Integer Random.Range excludes max, so 4 bricks
        // left give 4..13, 10 or more give 10..19, and versus mode gives 5..14. In Start this runs
        // before PlaceBlocs, while _blocCount is 0, giving 0..9.
        int min = VersusMode ? 5 : _blocCount >= MinBonusBlocCount ? MinBonusBlocCount : MinBonusBlocCount - (MinBonusBlocCount - _blocCount);
        int max = VersusMode ? 15 : _blocCount >= MinBonusBlocCount ? MaxBonusBlocCount : MaxBonusBlocCount - (MinBonusBlocCount - _blocCount);

        _nextBonusBlocCount = UnityEngine.Random.Range(min, max);
    }

    public void OnBlockDestroyed(ArkanoidBloc bloc)
    {
        // Combo rises with every break, so UpdateScore shows it and the next brick's score is
        // multiplied by it.
        Combo++;
        _blocCount--;

        // The last brick ends the round as a win, with no bonus drop.
        if (_blocCount <= 0)
        {
            CommonMiniGameHandler.Instance.OnGameOver(true);
            return;
        }

        _nextBonusBlocCount--;
        if (_nextBonusBlocCount > 0)
        {
            return;
        }

        RefreshNextBonusBlocCount();

        Dictionary<ArkanoidBonusType, float> bonusDropRates = (_blocCount >= MinBonusBlocCount) ? BonusDropRates : EndBonusDropRates;
        List<ArkanoidBonusType> keys = new List<ArkanoidBonusType>(bonusDropRates.Keys);
        // Life is offered only once a life has been lost, and the previous bonus type is left out.
        keys = keys.FindAll(k => (LostLifeCount() > 0 || k != ArkanoidBonusType.Life) && ((k != _lastBonusType))).ToList();

        float totalWeight = 0f;
        keys.ForEach(a => totalWeight += bonusDropRates[a]);

        // Each key extends the cursor by its weight, and the first key whose running total exceeds
        // rand wins. With Bomb .1, MachineGun .125 and Kama .35, totalWeight is .575; a rand of .3
        // passes .1 and .225 and stops at Kama. An empty list, or a rand equal to totalWeight,
        // selects nothing.
        float rand = UnityEngine.Random.Range(0f, totalWeight);
        float cursor = 0f;

        GameObject bonusToInstantiate = null;
        foreach (ArkanoidBonusType key in keys)
        {
            cursor += bonusDropRates[key];
            if (cursor > rand)
            {
                _lastBonusType = key;
                bonusToInstantiate = GetBonusPrefabFromType(key);
                break;
            }
        }

        if (bonusToInstantiate == null)
        {
            return;
        }

        Instantiate(bonusToInstantiate, bloc.transform.position, Quaternion.identity);
    }

    private GameObject GetBonusPrefabFromType(ArkanoidBonusType bonusDropRate)
    {
        switch (bonusDropRate)
        {
            case ArkanoidBonusType.Bomb:
                return BonusBomb;
            case ArkanoidBonusType.Life:
                return BonusHealth;
            case ArkanoidBonusType.MachineGun:
                return BonusMachineGun;
            case ArkanoidBonusType.Magnet:
                return BonusMagnet;
            case ArkanoidBonusType.MultiBalls:
                return BonusMultiballs;
            case ArkanoidBonusType.Kama:
                return BonusKama;
        }
        return null;
    }

    private void PlaceBlocs()
    {
        // Rows are split on ';' and each character is one digit. A 0 leaves an empty cell, and any
        // other digit is cast to ArkanoidBlocType; int.Parse throws on a non-digit.
        string pattern = ArkanoidLevelPatterns.GetPattern(GameHandler.Instance.MiniGameLevel);
        int lineIndex = 0;
        pattern.Split(';').ForEach(s =>
        {
            float startHeigth = 2.8f;
            float startWidth = -1.89f;
            int colIndex = 0;
            foreach (char all in s)
            {
                int type = int.Parse(all.ToString());
                if (type == 0)
                {
                    colIndex++;
                    continue;
                }

                GameObject newBloc = Instantiate(ArkanoidBlocPrefab);
                ArkanoidBloc arkanoidBloc = newBloc.GetComponent<ArkanoidBloc>();
                arkanoidBloc.ArkanoidBlocType = (ArkanoidBlocType)type;
                BoxCollider2D collider = newBloc.GetComponent<BoxCollider2D>();
                // Cells run right and down from (-1.89, 2.8), spaced by each brick's own collider
                // size read just after Instantiate. With a width of 0.42, column 2 sits at x =
                // -1.05.
                float width = collider.bounds.size.x;
                float height = collider.bounds.size.y;

                newBloc.transform.position = new Vector3(startWidth + (colIndex * width), startHeigth - (lineIndex * height));
                newBloc.transform.SetParent(transform);
                colIndex++;
                _blocCount++;
                _totalBlocCount++;
            }
            lineIndex++;
        });
    }

    void Update()
    {
        if (!_gameStarted || _gameOver)
        {
            return;
        }

        if (VersusMode && BallLaunched)
        {
            UpdateTimer();
        }

        // Icon i stays visible while more than i lives remain, so 2 lives show icons 0 and 1.
        for (int i = 0; i < LifeUI.Count; i++)
        {
            LifeUI[i].SetActive(RemainingLife() > i);
        }
        // While the ball still rides the racket, its x is clamped between the left collider's
        // right edge and the right collider's left edge.
        if (!BallLaunched && StartArkanoidBall != null)
        {
            StartArkanoidBall.transform.position = new Vector3(
                Mathf.Max(LeftCollider2D.bounds.max.x, Mathf.Min(StartArkanoidBall.transform.position.x, RightCollider2D.bounds.min.x)),
                StartArkanoidBall.transform.position.y,
                StartArkanoidBall.transform.position.z);
        }
        UpdateScore();
        UpdateActiveBonuses();
    }

    private void UpdateScore()
    {
        ScoreLabel.text = CommonMiniGameHandler.Instance.Score.ToString();
        if (Combo > 1)
        {
            ScoreLabel.text += " X " + Combo;
        }
    }

    private void UpdateTimer()
    {
        // The clock runs only while a ball is launched and ends the round as a win once it reaches
        // 0. A value of 59.7 shows as 59.
        if (VersusDuration <= 0)
        {
            CommonMiniGameHandler.Instance.OnGameOver(true);
            return;
        }
        VersusDuration -= Time.deltaTime;
        VersusTimer.text = ((int)VersusDuration).ToString("00");
    }

    private void UpdateActiveBonuses()
    {
        if (_bonusesToRemove == null)
        {
            _bonusesToRemove = new List<ArkanoidBonusType>();
        }
        _bonusesToRemove.Clear();

        // Keys are copied so the dictionary can be written inside the loop. An entry found at 0 or
        // below is removed after the loop, and MachineGun expiry also turns the racket's cannons
        // off.
        List<ArkanoidBonusType> copy = new List<ArkanoidBonusType>(ActiveBonuses.Keys);

        foreach (ArkanoidBonusType bonusType in copy)
        {
            float remainingTime = ActiveBonuses[bonusType];
            if (remainingTime <= 0)
            {
                _bonusesToRemove.Add(bonusType);
                continue;
            }

            switch (bonusType)
            {
                case ArkanoidBonusType.MachineGun:
                    ActiveBonuses[bonusType] -= Time.deltaTime;
                    break;
            }
        }

        _bonusesToRemove.ForEach(t =>
        {
            switch (t)
            {
                case ArkanoidBonusType.MachineGun:
                    ArkanoidRacket.ActivateCanons(false);
                    break;
            }
            ActiveBonuses.Remove(t);
        });
    }

    public int RemainingLife()
    {
        return _lifePoint;
    }

    public int LostLifeCount()
    {
        return _maxLifePoint - _lifePoint;
    }

    /// <summary>
    /// Waits half a second, then marks the game over, disables the racket, clears balls, bonuses
    /// and bullets, and records the share of bricks broken: 40 placed with 10 left gives 0.75.
    /// Outside versus mode, a win adds LevelCompletion × 30 coins, truncated.
    /// </summary>
    public System.Collections.IEnumerator OnGameOver(bool win)
    {
        if (_gameOver)
        {
            yield break;
        }
        yield return new WaitForSeconds(.5f);
        _gameOver = true;

        ArkanoidRacket.GetComponent<ArkanoidRacket>().enabled = false;
        DeleteAll();

        CommonMiniGameHandler.Instance.LevelCompletion = (float)((float)(_totalBlocCount - _blocCount) / (float)_totalBlocCount);

        if (!VersusMode)
        {
            if (win)
            {
                CommonMiniGameHandler.Instance.Coins += (long)(CommonMiniGameHandler.Instance.LevelCompletion * 30);
            }
        }

        yield return new WaitForSeconds(.5f);
    }

    /// <summary>
    /// Ignored while a ball is launched. Otherwise it enables Update, resets the shared ball speed
    /// and puts a new ball on the racket.
    /// </summary>
    public void StartGame(int level)
    {
        if (BallLaunched)
        {
            return;
        }
        _gameStarted = true;


        ArkanoidBall.ResetSpeed();
        PlaceBall();
    }

    private void PlaceBall()
    {
        BallLaunched = false;
        StartArkanoidBall = Instantiate(ArkanoidBallPrefab).GetComponent<ArkanoidBall>();
        // The ball starts 0.25 above the racket with up to 0.1 of random sideways offset. It is
        // parented to the racket with physics off, so it moves with the racket until LaunchBall.
        StartArkanoidBall.transform.position = ArkanoidRacket.transform.position + (Vector3.left * UnityEngine.Random.Range(-.1f, .1f)) + (Vector3.up * .25f);
        StartArkanoidBall.transform.SetParent(ArkanoidRacket.transform);
        StartArkanoidBall.ActivatePhysics(false);
    }

    public void LaunchBall()
    {
        BallLaunched = true;
        // Needs a ball placed by PlaceBall. BallLaunched stops the clamp in Update and starts the
        // versus clock.
        StartArkanoidBall.Launch(Vector2.up);
    }

    public bool IsGameOver()
    {
        return _gameOver;
    }

    public void Restart()
    {
        _gameOver = false;
        ActiveBonuses.Clear();
        ArkanoidRacket.GetComponent<ArkanoidRacket>().enabled = true;

        // The round continues on the remaining bricks with a single life and no bonuses.
        _lifePoint = 1;
        PlaceBall();
    }

    public void Clean()
    {
    }

    public void OnBallFall(ArkanoidBall arkanoidBall)
    {
        BallsCount--;

        Destroy(arkanoidBall.gameObject);
        // A life is lost only when the last ball in play falls.
        if (BallsCount > 0)
        {
            return;
        }
        _lifePoint--;
        AudioManager.Play("event:/GAME/Arcanoid/GAM_Arcanoid_LooseLife");

        // Before the next ball, falling bonuses and bullets are cleared, and an active machine gun
        // is cancelled at once rather than waiting for its timer.
        DeleteAll();
        if (HasActiveBonus(ArkanoidBonusType.MachineGun))
        {
            ActiveBonuses.Remove(ArkanoidBonusType.MachineGun);
            ArkanoidRacket.ActivateCanons(false);
        }

        if (_lifePoint <= 0)
        {
            CommonMiniGameHandler.Instance.OnGameOver(false);
        }
        else
        {
            PlaceBall();
        }
    }

    private void DeleteAll()
    {
        FindObjectsOfType<ArkanoidBall>().ForEach(b =>
        {
            Instantiate(DestroyBallFX, b.transform.position, Quaternion.identity);
            Destroy(b.gameObject);
        });
        FindObjectsOfType<ArkanoidBonus>().ForEach(b =>
        {
            Instantiate(DestroyBonusFX, b.transform.position, Quaternion.identity);
            Destroy(b.gameObject);
        });
        FindObjectsOfType<ArkanoidBullet>().ForEach(b =>
        {
            Destroy(b.gameObject);
        });
    }

    public bool HasActiveBonus(ArkanoidBonusType arkanoidBonusType)
    {
        return ActiveBonuses.ContainsKey(arkanoidBonusType);
    }

    public void AddActiveBonus(ArkanoidBonus arkanoidBonus)
    {

        // A timed bonus overwrites any remaining time, so picking it up again restarts its timer
        // rather than adding to it.
        if (arkanoidBonus.Duration > 0)
        {
            ActiveBonuses[arkanoidBonus.BonusType] = arkanoidBonus.Duration;
        }

        switch (arkanoidBonus.BonusType)
        {
            case ArkanoidBonusType.Life:
                _lifePoint += 1;
                break;
            case ArkanoidBonusType.MultiBalls:
                // i takes -1 and 0, so two balls are added. One goes straight up, and the other
                // gets a 0.1 leftward offset in both position and direction.
                for (int i = -1; i < 1; i++)
                {
                    ArkanoidBall newBall = Instantiate(ArkanoidBallPrefab).GetComponent<ArkanoidBall>();
                    Vector3 offset = new Vector3(i * .1f, 0);
                    newBall.transform.position = ArkanoidRacket.transform.position + (Vector3.up * .1f) + offset;
                    newBall.Launch(Vector3.up + offset);
                }
                break;
            case ArkanoidBonusType.MachineGun:
                ArkanoidRacket.ActivateCanons(true);
                break;
            case ArkanoidBonusType.Kama:
                {
                    AudioManager.Play("event:/GAME/Arcanoid/GAM_Arcanoid_Coin");
                    // Integer Random.Range excludes its maximum, so a Kama gives 5 to 9 coins,
                    // each with its own collect effect.
                    int limit = UnityEngine.Random.Range(5, MinBonusBlocCount);
                    for (int i = 0; i < limit; i++)
                    {
                        CommonMiniGameHandler.Instance.Coins += 1;
                        Instantiate(KamaKollectFx, ArkanoidRacket.transform.position, Quaternion.identity);
                    }

                    break;
                }
        }
    }
}
