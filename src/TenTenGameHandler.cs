/*
 * Runs one round of the block-placing mini-game. It chooses move mode, or a one-minute timer mode
 * when versus info is present, and fills three slots with random shapes of different colours. On
 * each drop it places the previewed shape, refills that slot, spends a move and checks whether any
 * shape still fits. At game over it disables dragging and reports completion, and in a won
 * move-mode game it turns leftover moves into coins and score. TenTenBoard calls back into it for
 * the score and for colour counts.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(TenTenShapeManager))]
public class TenTenGameHandler : MonoBehaviour, IMiniGameHandler
{
    public TenTenHud Hud;
    public TenTenBoard Board;
    public TenTenShapeSlot Slot01;
    public TenTenShapeSlot Slot02;
    public TenTenShapeSlot Slot03;

    private TenTenShapeManager _shapeManager;

    private TenTenShape _shape01;
    private TenTenShape _shape02;
    private TenTenShape _shape03;

    private void Awake()
    {
        _shapeManager = GetComponent<TenTenShapeManager>();

        bool f_versus = GameHandler.Instance != null && GameHandler.Instance.MiniGameVersusInfo != null;

        if (f_versus)
        {
            Hud.ActivateTimerMode();
        }
        else
        {
            Hud.ActivateMoveMode();
        }
    }

    /// <summary>
    /// Works synchronously and then yields for a single frame. Leftover moves are rewarded only
    /// outside versus, and only on a win.
    /// </summary>
    public IEnumerator OnGameOver(bool win)
    {
        Slot01.ActivateDrag(false);
        Slot02.ActivateDrag(false);
        Slot03.ActivateDrag(false);

        CommonMiniGameHandler.Instance.LevelCompletion = Hud.LevelCompletion();

        bool versus = GameHandler.Instance != null && GameHandler.Instance.MiniGameVersusInfo != null;
        if (!versus)
        {
            if (win)
            {
                UpdateGameOverScore();
            }
        }

        yield return null;
    }

    private void UpdateGameOverScore()
    {
        // Each remaining move is worth 2 coins and 150 score, so 4 moves left give 8 coins and 600
        // score.
        int f_coins = 2 * Hud.RemainingMoves();
        int f_score = 150 * Hud.RemainingMoves();

        CommonMiniGameHandler.Instance.Coins += f_coins;
        CommonMiniGameHandler.Instance.Score += f_score;

        AchievementManager achievementManager = AchievementManager.Instance;
        if (achievementManager != null)
        {
            achievementManager.UpdateAchievementValue(AchievementEvent.Score, f_score);
        }

        UpdateScore();
    }


    public void StartGame(int level)
    {
        bool versus = GameHandler.Instance != null && GameHandler.Instance.MiniGameVersusInfo != null;

        if (versus)
        {
            InitTimerMode();
        }
        else
        {
            InitMoveMode(level);
        }

        // Each starting shape draws its colour from those not used by the earlier slots, so the
        // three differ. This needs at least three colours besides None, or the last list would be
        // empty to index.
        var colorTypes = Enum.GetValues(typeof(TenTenSquareColorType)).Cast<TenTenSquareColorType>().Where(t => t != TenTenSquareColorType.None).ToList();
        var colorType = colorTypes[UnityEngine.Random.Range(0, colorTypes.Count)];
        var shape01Def = _shapeManager.RandomShape(level);
        _shape01 = SpawnShape(Slot01, shape01Def, colorType);

        var colorTypes02 = Enum.GetValues(typeof(TenTenSquareColorType)).Cast<TenTenSquareColorType>().Where(t => t != TenTenSquareColorType.None).Where(t => _shape01 == null || t != _shape01.ColorType()).ToList();
        var colorType02 = colorTypes02[UnityEngine.Random.Range(0, colorTypes02.Count)];
        var shape02Def = _shapeManager.RandomShape(level);
        _shape02 = SpawnShape(Slot02, shape02Def, colorType02);

        var colorTypes03 = Enum.GetValues(typeof(TenTenSquareColorType)).Cast<TenTenSquareColorType>().Where(t => t != TenTenSquareColorType.None).Where(t => _shape01 == null || t != _shape01.ColorType()).Where(t => _shape02 == null || t != _shape02.ColorType()).ToList();
        var colorType03 = colorTypes03[UnityEngine.Random.Range(0, colorTypes03.Count)];
        var shape03Def = _shapeManager.RandomShape(level);
        _shape03 = SpawnShape(Slot03, shape03Def, colorType03);

        Slot01.ActivateDrag(true);
        Slot02.ActivateDrag(true);
        Slot03.ActivateDrag(true);
    }

    private void InitTimerMode()
    {
        Hud.ActivateTimerMode();
        // Timer mode lasts one minute and sets every colour goal to 0.
        Hud.StartTimer(TimeSpan.FromMinutes(1));
        Hud.SetColorMax(TenTenSquareColorType.Red, 0);
        Hud.SetColorMax(TenTenSquareColorType.Green, 0);
        Hud.SetColorMax(TenTenSquareColorType.Blue, 0);
        Hud.SetColorMax(TenTenSquareColorType.Pink, 0);
        Hud.SetColorMax(TenTenSquareColorType.Yellow, 0);
    }

    private void InitMoveMode(int level)
    {
        Hud.ActivateMoveMode();
        // Move mode scales with the level. For example, level 3 gives 28 moves and a goal of 8 for
        // each colour.
        Hud.SetMoves(25 + level);
        Hud.SetColorMax(TenTenSquareColorType.Red, 5 + level);
        Hud.SetColorMax(TenTenSquareColorType.Green, 5 + level);
        Hud.SetColorMax(TenTenSquareColorType.Blue, 5 + level);
        Hud.SetColorMax(TenTenSquareColorType.Pink, 5 + level);
        Hud.SetColorMax(TenTenSquareColorType.Yellow, 5 + level);
    }

    public bool IsGameOver()
    {
        // The game ends when moves run out or when the HUD reports the objective complete.
        return !Hud.HasRemainingMoves() || Hud.IsObjectiveCompletes();
    }

    public void Restart()
    {
        // Grants three more moves on the current board and shapes, and turns dragging back on.
        Hud.SetMoves(3);
        Slot01.ActivateDrag(true);
        Slot02.ActivateDrag(true);
        Slot03.ActivateDrag(true);
    }

    public void Clean()
    {
        // Destroys the three shapes currently in the slots, so it expects StartGame to have
        // spawned them.
        Destroy(_shape01.gameObject);
        Destroy(_shape02.gameObject);
        Destroy(_shape03.gameObject);
    }

    public void UpdateScore()
    {
        Hud.UpdateScore();
    }

    private static TenTenShape SpawnShape(Component slot, ShapeDefinition shapeDef, TenTenSquareColorType colorType)
    {
        // The shape is parented to the slot without keeping its world position, then reset to the
        // slot's origin at unit scale before its definition and colour are applied.
        var shape = Instantiate(shapeDef.Shape, slot.transform, false);
        shape.transform.localPosition = Vector3.zero;
        shape.transform.localScale = Vector3.one;
        shape.Init(shapeDef.Def, colorType);
        return shape;
    }

    public void Highlight(TenTenShape shape)
    {
        Board.ClearHighlight();

        // The old preview is cleared first, so dragging off the board removes it. The board is
        // consulted only while the first square's collider bounds overlap the board's bounds.
        BoxCollider2D shapeBounds = shape.FirstSquare().GetComponent<BoxCollider2D>();
        BoxCollider2D boardBounds = Board.GetComponent<BoxCollider2D>();
        if (!shapeBounds.bounds.Intersects(boardBounds.bounds))
        {
            return;
        }

        Board.Highlight(shape);
    }

    public bool Drop(TenTenShape shape)
    {
        BoxCollider2D shapeBounds = shape.FirstSquare().GetComponent<BoxCollider2D>();
        BoxCollider2D boardBounds = Board.GetComponent<BoxCollider2D>();
        var aabb = shapeBounds.bounds;
        if (!aabb.Intersects(boardBounds.bounds))
        {
            return false;
        }
        // An invalid preview places nothing, and in that case no move is spent.
        if (!Board.PlaceHighlighted())
        {
            return false;
        }

        // The replacement colour excludes all three current colours, including the dropped shape's
        // own, so with five colours there are two to choose from.
        var colorTypes = Enum.GetValues(typeof(TenTenSquareColorType)).Cast<TenTenSquareColorType>().Where(t => t != TenTenSquareColorType.None).Where(t => _shape01 == null || t != _shape01.ColorType()).Where(t => _shape02 == null || t != _shape02.ColorType()).Where(t => _shape03 == null || t != _shape03.ColorType()).ToList();
        var colorType = colorTypes[UnityEngine.Random.Range(0, colorTypes.Count)];
        // New shapes use the shared current level, not the level passed to StartGame.
        ShapeDefinition newShape = _shapeManager.RandomShape(CommonMiniGameHandler.Instance.Level);
        // Only the slot whose shape was dropped is refilled. A shape that matches no slot still
        // spends the move.
        if (shape.Equals(_shape01))
        {
            _shape01 = SpawnShape(Slot01, newShape, colorType);
        }
        else if (shape.Equals(_shape02))
        {
            _shape02 = SpawnShape(Slot02, newShape, colorType);
        }
        else if (shape.Equals(_shape03))
        {
            _shape03 = SpawnShape(Slot03, newShape, colorType);
        }

        Hud.DecMoves();

        // Checked after the refill, so the new shape is included. If none of the three fits
        // anywhere, the player is prompted.
        if (!Board.CanPlaceShape(_shape01) && !Board.CanPlaceShape(_shape02) && !Board.CanPlaceShape(_shape03))
        {
            NoMorePlaces();
        }
        return true;
    }

    /// <summary>
    /// The board is cleared only in the OK button's callback, so play resumes on an empty board
    /// with the same shapes.
    /// </summary>
    private void NoMorePlaces()
    {
        var f_messageBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
        f_messageBox.Message.text = TranslationBase.Instance.GetTranslationFor("Game1010NoMorePlaces");
        f_messageBox.AddButton(UiMessageBoxController.Color.Green, TranslationBase.Instance.GetTranslationFor("OK"), delegate
        {
            Board.ClearBoard();
        });
        f_messageBox.ScrollIn();
    }

    public void IncColorCount(TenTenSquareColorType color)
    {
        Hud.IncColorCount(color);
    }
}
