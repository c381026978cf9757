/*
 * Runs the snake mini-game: it builds the 10 by 10 board of cells, moves pieces across it, spawns
 * food, moles, monsters, kama and bonuses on timers, and decides when the round ends. Start builds
 * the board and hides it. StartGame sets level caps and food weights, then fades the board in;
 * when the fade completes it activates the snake, places five foods and arms the timers. Update
 * then runs the game-over check and the timers each frame while the shared mini-game handler
 * reports a started, unfinished game. MovePiece moves a piece between cells and calls its
 * OnTouchPiece on whatever already occupies the destination.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using RestSharp.Authenticators.OAuth.Extensions;
using System;

public class SnakeGameHandler : MonoBehaviour, IMiniGameHandler {
    public static SnakeGameHandler Instance;

    [Header("Prefabs")]
    public GameObject SnakeCarrotPrefab;

    public GameObject SnakeNavetPrefab;
    public GameObject SnakeBananaPrefab;
    public GameObject SnakeMolePrefab;
    public GameObject SnakeMonsterPrefab;
    public GameObject SnakeKamaPrefab;
    public GameObject SnakeInvulnerabilityPrefab;
    public GameObject SnakeBombPrefab;
    [HideInInspector]
    public Snake Snake;
    /// <summary>
    /// Indexed [x, y], with x the column and y the row counted from the top. InitBoard fills it
    /// using the literals 100 and 10, which must agree with SnakeBoardWidthHeight.
    /// </summary>
    public SnakeCell[,] SnakeBoard = new SnakeCell[SnakeBoardWidthHeight, SnakeBoardWidthHeight];
    public SnakeUI SnakeUI;

    public const int SnakeBoardWidthHeight = 10;
    public GameObject SnakePiecePrefab;
    public GameObject SnakeBoardParent;

    private const int SnakeBoardMask = 8;

    // Mole
    private LinkedList<GameObject> Moles = new LinkedList<GameObject>();

    private const float MinMoleDuration = 10.0f;
    private const float MaxMoleDuration = 15.0f;

    private const float MinMoleApparition = 2.0f;
    private const float MaxMoleApparition = 10.0f;

    /// <summary>
    /// All apparition timers start at zero. CheckGamePlayTimers counts down only positive values
    /// and fires only on negative ones, so nothing spawns until a Reset method arms the timer.
    /// </summary>
    private float _moleApparitionTimer = 0.0f;
    private float _moleDurationTimer = 0.0f;
    private const int BaseMaxMoleCount = 1;
    private int _maxMoleCount;

    // Monster
    private int _maxMonsterCount;

    private const float MinMonsterApparition = 10.0f;
    private const float MaxMonsterApparition = 20.0f;

    private float _montserApparitionTimer = 0.0f;

    [HideInInspector]
    public List<GameObject> Monsters = new List<GameObject>();

    // Kama

    private const float MinKamaApparition = 5.0f;
    private const float MaxKamaApparition = 10.0f;

    private float _kamaApparitionTimer = 0.0f;
    private const int MaxKamaCount = 10;
    private int _currentKamaCount = 0;

    // Bonus
    private const float MinBonusApparition = 5.0f;
    private const float MaxBonusApparition = 10.0f;

    private float _bonusApparitionTimer = 0.0f;

    // Foods
    public List<SnakeFoodType> SpawnedFoods = new List<SnakeFoodType>();
    /// <summary>
    /// Keyed by spawn weight. The keys must be distinct, because a repeated weight makes the
    /// initializer in StartGame throw.
    /// </summary>
    private Dictionary<float, GameObject> Foods;

    private bool _gameOver = false;
    private int _partsCountBeforeDeath;

    private bool VersusMode;
    private float VersusModeTimer = 60;
    public GameObject NormalUI;
    [Header("Versus")]
    public VersusUIRoot VersusRoot;

    /// <summary>
    /// The first instance to wake becomes Instance; any later one destroys its own object.
    /// </summary>
    void Awake() {
        if (Instance != null) {
            Destroy(gameObject);
        } else {
            Instance = this;
        }
    }

    void Start() {
        InitBoard();

        CanvasGroup cg = SnakeBoardParent.GetComponent<CanvasGroup>();
        // The board stays invisible until StartGame fades it in.
        cg.alpha = 0;

        int level = GameHandler.Instance != null ? GameHandler.Instance.MiniGameLevel : 0;
        // The level scales the UI parameters: level 3 passes 9, then 2 + ceil(4.5) = 7, then 4.
        SnakeUI.Initialise(3 + level * 2, (int)(2 + Mathf.Ceil(level * 1.5f)), level + 1);

        VersusMode = GameHandler.Instance != null && GameHandler.Instance.MiniGameVersusInfo != null;

        VersusRoot.gameObject.SetActive(VersusMode);
        NormalUI.SetActive(!VersusMode);
        Snake = FindObjectOfType<Snake>();
        // The snake stays inactive until that fade completes.
        Snake.gameObject.SetActive(false);
    }

    private void InitBoard() {
        for (int i = 0; i < 100; i++) {
            GameObject go = Instantiate(SnakePiecePrefab);
            go.transform.SetParent(SnakeBoardParent.transform, false);
        }

        // A cell's position comes from its sibling order; for example, index 37 gives x = 7 and y
        // = 3. The parent must hold only these 100 children, or y runs past the array.
        foreach (Transform child in SnakeBoardParent.transform) {
            int x = (child.GetSiblingIndex() % 10);
            int y = (int)Mathf.Floor(child.GetSiblingIndex() / 10);

            SnakeCell cell = child.GetComponent<SnakeCell>();
            SnakeBoard[x, y] = cell;
            cell.Init(x, y);
        }
    }

    public void MovePiece(SnakePiece snakePiece, float duration) {
        if (snakePiece.Dying) {
            return;
        }

        // Rows grow downward, so a positive y direction lowers destY.
        Vector2 directionVector = snakePiece.Direction;
        int destX = (int)(snakePiece.X + directionVector.x);
        int destY = (int)(snakePiece.Y - directionVector.y);

        // Leaving one edge enters the opposite one, and connectSides makes that move instant
        // instead of tweened across the board. For example, a piece at X = 9 moving right lands on
        // X = 0.
        bool connectSides = false;
        if (destX < 0) {
            destX = SnakeBoardWidthHeight - 1;
            connectSides = true;
        }

        if (destX > SnakeBoardWidthHeight - 1) {
            destX = 0;
            connectSides = true;
        }

        if (destY < 0) {
            destY = SnakeBoardWidthHeight - 1;
            connectSides = true;
        }

        if (destY > SnakeBoardWidthHeight - 1) {
            destY = 0;
            connectSides = true;
        }

        SnakeCell fromCell = SnakeBoard[snakePiece.X, snakePiece.Y];
        // The piece leaves its cell before collision handling. If the touch marks it dying, it
        // returns without joining the destination, so it ends up in no cell.
        fromCell.RemoveContaining(snakePiece);

        SnakeCell toCell = SnakeBoard[destX, destY];
        SnakePiece destPiece = toCell.GetMostValuableContainingPiece();

        if (destPiece != null) {
            snakePiece.OnTouchPiece(destPiece);
        }

        if (snakePiece.Dying) {
            return;
        }

        toCell.AddContaining(snakePiece);

        // move piece
        if (!connectSides) {
            Sequence s = DOTween.Sequence();
            Tweener doMove = snakePiece.transform.DOMove(toCell.transform.position, duration);
            s.Append(doMove);

            // Tints are refreshed halfway through the tween, and killing the sequence also kills
            // the move.
            s.InsertCallback(duration / 2.0f, () => {
                    toCell.ApplyColor();
                    fromCell.ApplyColor();
                })
                .OnKill(() => {
                    doMove.Kill();
                });

            snakePiece.CurrentSequence = s;
        } else // Move instantly
          {
            snakePiece.transform.position = toCell.transform.position;
            toCell.ApplyColor();
            fromCell.ApplyColor();
        }
    }

    private void ResetBonusTimer() {
        _bonusApparitionTimer = UnityEngine.Random.Range(MinBonusApparition, MaxBonusApparition);
    }

    private void ResetKamaTimer() {
        _kamaApparitionTimer = UnityEngine.Random.Range(MinKamaApparition, MaxKamaApparition);
    }

    private void ResetMoleTimer() {
        _moleApparitionTimer = UnityEngine.Random.Range(MinMoleApparition, MaxMoleApparition);
    }

    private void ResetMonsterTimer() {
        _montserApparitionTimer = UnityEngine.Random.Range(MinMonsterApparition, MaxMonsterApparition);
    }

    private void ResetMoleDestructionTimer() {
        _moleDurationTimer = UnityEngine.Random.Range(MinMoleDuration, MaxMoleDuration);
    }

    /// <summary>
    /// Prefers a food type not yet on the board, taking the last such prefab enumerated. Only when
    /// every type is present does it fall back to a weighted random choice.
    /// </summary>
    public void SpawnFood(SnakeFood previousFood = null) {
        // Removes one entry for the eaten food's type, since SpawnedFoods holds one entry per food
        // on the board.
        if (previousFood != null) {
            SpawnedFoods.Remove(previousFood.FoodType);
        }

        GameObject foodType = null;

        foreach (GameObject foodPrefab in Foods.Values) {
            SnakeFoodType type = foodPrefab.GetComponent<SnakeFood>().FoodType;

            if (!SpawnedFoods.Contains(type)) {
                foodType = foodPrefab;
            }
        }

        // weighted random
        if (foodType == null) {
            // With weights 0.7, 0.25 and 0.05 the total is 1. Walking the keys in the order 0.7,
            // 0.25, 0.05, a draw of 0.8 is first exceeded at 0.95, which selects the 0.25 prefab.
            float totalWeight = 0;
            Foods.Keys.ForEach((a) => { totalWeight += a; });
            float selectedWeight = UnityEngine.Random.Range(0, totalWeight);
            float currentWeight = 0;

            foreach (float weight in Foods.Keys) {
                currentWeight += weight;
                if (currentWeight > selectedWeight) {
                    foodType = Foods[weight];
                    break;
                }
            }
        }

        SnakeCell freeCell = GetFreePosition();

        GameObject food = Instantiate(foodType);

        // Add punch scale
        food.transform.DOPunchScale(Vector3.one * 0.1f, 0.26f, 10, 1.0f);

        food.transform.position = freeCell.transform.position;
        freeCell.AddContaining(food.GetComponent<SnakePiece>());
        SpawnedFoods.Add(food.GetComponent<SnakeFood>().FoodType);
    }

    public void SpawnMole() {
        // The lifetime countdown starts only with the first mole; while moles remain, it keeps
        // running for the oldest one.
        if (Moles.IsEmpty()) {
            ResetMoleDestructionTimer();
        }

        SnakeCell freeCell = GetFreePosition();

        GameObject mole = Instantiate(SnakeMolePrefab);
        mole.transform.position = freeCell.transform.position;
        freeCell.AddContaining(mole.GetComponent<SnakePiece>());

        Moles.AddLast(mole);
    }

    public void SpawnMonster() {
        SnakeCell freeCell = GetFreePosition();

        GameObject monster = Instantiate(SnakeMonsterPrefab);
        monster.transform.position = freeCell.transform.position;
        freeCell.AddContaining(monster.GetComponent<SnakePiece>());

        Monsters.Add(monster);
    }

    private void SpawnBonus() {
        SnakeCell freeCell = GetFreePosition();

        // Bomb and invulnerability are equally likely.
        bool isBomb = UnityEngine.Random.Range(0.0f, 1.0f) < 0.5f;

        GameObject bonus = Instantiate(isBomb ? SnakeBombPrefab : SnakeInvulnerabilityPrefab);
        bonus.transform.position = freeCell.transform.position;
        freeCell.AddContaining(bonus.GetComponent<SnakePiece>());
    }

    private void SpawnKama() {
        // The counter only grows, so at most ten kama spawn per session.
        if (_currentKamaCount >= MaxKamaCount) {
            return;
        }

        _currentKamaCount++;
        SnakeCell freeCell = GetFreePosition();

        GameObject kama = Instantiate(SnakeKamaPrefab);
        kama.transform.position = freeCell.transform.position;
        freeCell.AddContaining(kama.GetComponent<SnakePiece>());
    }

    private SnakeCell GetFreePosition() {
        Debug.Log("GetFreePos");
        Vector2 snakeHeadPosition;

        // With no head, the far-away placeholder keeps every cell eligible.
        if (Snake.Head == null) {
            snakeHeadPosition = new Vector2(-100f, -100);
        } else {
            snakeHeadPosition = new Vector2(Snake.Head.X, Snake.Head.Y);
        }

        List<SnakeCell> freeSpaces = new List<SnakeCell>();
        for (int x = 0; x < SnakeBoard.GetLength(0); x++) {
            for (int y = 0; y < SnakeBoard.GetLength(1); y++) {
                SnakeCell cell = SnakeBoard[x, y];

                // Distance is Euclidean in cells. From a head at (5,5), the cell (7,7) at about
                // 2.83 is skipped, while (8,5) at exactly 3 is kept.
                var dist = Vector2.Distance(snakeHeadPosition, new Vector2(cell.X, cell.Y));
                if (dist < 3f) continue;	// don't get a cell too close to the snake head

                if (cell.GetMostValuableContainingPiece() == null) {
                    freeSpaces.Add(cell);
                }
            }
        }

        // Callers need at least one free, distant cell. With none, Range(0, 0) returns 0 and
        // indexing the empty list throws.
        return freeSpaces[UnityEngine.Random.Range(0, freeSpaces.Count)];
    }

    // Update is called once per frame
    void Update() {
        if (!CommonMiniGameHandler.Instance.GameStarted || CommonMiniGameHandler.Instance.IsGameOver()) {
            return;
        }

        CheckGameOver();
        CheckGamePlayTimers();
    }

    /// <summary>
    /// Monster and mole countdowns pause while their caps are reached, so a new one appears only
    /// some time after space frees up.
    /// </summary>
    void CheckGamePlayTimers() {
        // Apparition
        if (_montserApparitionTimer > 0 && !IsMonsterFull()) {
            _montserApparitionTimer -= Time.deltaTime;
        }

        if (_moleApparitionTimer > 0 && !IsMoleFull()) {
            _moleApparitionTimer -= Time.deltaTime;
        }

        if (_moleDurationTimer > 0) {
            _moleDurationTimer -= Time.deltaTime;
        }

        if (_kamaApparitionTimer > 0) {
            _kamaApparitionTimer -= Time.deltaTime;
        }

        if (_bonusApparitionTimer > 0) {
            _bonusApparitionTimer -= Time.deltaTime;
        }

        if (_montserApparitionTimer < 0) {
            ResetMonsterTimer();
            if (!IsMonsterFull()) {
                SpawnMonster();
            }
        }

        if (_moleApparitionTimer < 0) {
            ResetMoleTimer();
            if (!IsMoleFull()) {
                SpawnMole();
            }
        }

        // Moles die oldest first, one per duration period. If the timer expires with no mole, it
        // stays negative until SpawnMole rearms it.
        if (_moleDurationTimer < 0 && Moles.First != null) {
            ResetMoleDestructionTimer();
            GameObject firstMole = Moles.First.Value;

            firstMole.GetComponent<SnakeWall>().OnDeath();
            Moles.RemoveFirst();
        }

        if (_kamaApparitionTimer < 0) {
            ResetKamaTimer();
            SpawnKama();
        }

        if (_bonusApparitionTimer < 0) {
            ResetBonusTimer();
            SpawnBonus();
        }
    }

    void CheckGameOver() {
        if (VersusMode) {
            VersusModeTimer -= Time.deltaTime;
            if (VersusModeTimer < 0f) {
                CommonMiniGameHandler.Instance.OnGameOver(true);
            }

            // Clamping keeps the label at 00 once time runs out, and the game-over call repeats on
            // every frame this method still runs.
            VersusModeTimer = Mathf.Max(VersusModeTimer, 0.0f);

            TimeSpan time = TimeSpan.FromSeconds(VersusModeTimer);

            // Only the seconds component is shown: 7.4 seconds left gives 07.
            string seconds = string.Format("{0:D2}", time.Seconds);

            string countdownValue = $"{seconds}";

            VersusRoot.VersusTimerLabel.text = countdownValue;
        } else if (SnakeUI.GetLevelCompletion() >= 1f) {
            CommonMiniGameHandler.Instance.OnGameOver(true);
        }
    }

    bool IsMonsterFull() {
        return Monsters.Count >= _maxMonsterCount;
    }

    bool IsMoleFull() {
        return Moles.Count >= _maxMoleCount;
    }

    /// <summary>
    /// On a loss, the snake stops and its head dies first. The part count is saved for Restart, and
    /// then each part plays its death 0.05 s after the previous one.
    /// </summary>
    public IEnumerator OnGameOver(bool win) {
        _gameOver = true;

        if (!win) {
            Snake.CurrentSpeed = 0;
            Snake.Head.Dying = true;
            Snake.Head.OnDead();

            _partsCountBeforeDeath = Snake.SnakeParts.Count;

            yield return new WaitForSeconds(0.1f);

            // Create array to avoid iterate problems in a list that is being edited
            List<SnakePart> parts = new List<SnakePart>(Snake.SnakeParts);
            // All parts are flagged dying before any death plays, so MovePiece and head collisions
            // ignore them in between.
            foreach (var parts1 in parts) {
                parts1.Dying = true;
            }

            foreach (var snakeSnakePart in parts) {
                snakeSnakePart.OnDead();
                yield return new WaitForSeconds(0.05f);
            }
        }

        AchievementManager.Instance.UpdateAchievementValue(AchievementEvent.Score, (int)CommonMiniGameHandler.Instance.Score);
        // Versus mode reports a fixed completion of 0.5.
        CommonMiniGameHandler.Instance.LevelCompletion = !VersusMode ? SnakeUI.GetLevelCompletion() : 0.5f;
        yield return null;
    }

    public void StartGame(int level) {
        _maxMoleCount = BaseMaxMoleCount + level;
        // Adds to the existing value. Starting from zero, level 2 allows no monsters, level 6
        // allows 2 and level 8 allows 3; with a cap of zero, the monster timer never counts down.
        _maxMonsterCount += level <= 2 ? 0 : 1;
        _maxMonsterCount += level <= 5 ? 0 : 1;
        _maxMonsterCount += level <= 7 ? 0 : 1;

        Foods = new Dictionary<float, GameObject>() {
            {0.7f, SnakeNavetPrefab},
            {0.25f, SnakeCarrotPrefab},
            {0.05f, SnakeBananaPrefab}
        };

        CanvasGroup cg = SnakeBoardParent.GetComponent<CanvasGroup>();
        cg.DOFade(1f, 1.0f).OnComplete(() => {
            Snake.gameObject.SetActive(true);
            SpawnFood();
            SpawnFood();
            SpawnFood();
            SpawnFood();
            SpawnFood();
            ResetMoleTimer();
            ResetMonsterTimer();
            // Outside versus mode only. Left at zero, the kama timer never fires, so versus games
            // get no kama.
            if (!VersusMode) {
                ResetKamaTimer();
            }

            ResetBonusTimer();
        });
    }

    public bool IsGameOver() {
        return _gameOver;
    }

    public void Restart() {
        _gameOver = false;
        SnakeCell freeCell = GetFreePosition();

        // Uses the part count saved on the last loss, or zero if none has occurred.
        Snake.Respawn(freeCell, _partsCountBeforeDeath);
    }

    public void Clean() {
    }

    public void OnSnakeAte(int foodPartCount, SnakeFoodType foodType) {
        Snake.AddPart(SnakePartType.BODY, foodPartCount);
        SnakeUI.FoodEaten(foodType);
    }

    /// <summary>
    /// Drops a mole from the queue so the duration timer will not try to kill it later.
    /// </summary>
    public void RemoveMole(GameObject o) {
        if (Moles.Contains(o)) {
            Moles.Remove(o);
        }
    }
}
