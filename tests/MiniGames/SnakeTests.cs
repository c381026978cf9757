/*
 * Tests the Snake mini-game on a scene built from hand-made prefabs. SnakeScene fills a handler on
 * an inactive object, activates it, adds the snake and registers the object as game 1 at the given
 * level. Each test taps to start, waits for the head to appear, and then drives frames. Play is an
 * automated player: when the head reaches a new cell it picks a safe direction on the 10 x 10
 * wrapping board and presses the matching button through Turn. Snake and Head read through
 * SnakeGameHandler.Instance, so they work only after SnakeScene has run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class SnakeTests : ArcadeScene
{
    private const int SnakeId = 1;

    /// <summary>
    /// The Snake scene: handler with its cell, food, mole, monster and bonus prefabs, the board
    /// under its canvas group, the UI, and the snake with its part prefab (head, body and black
    /// visuals with animators), made after the handler.
    /// </summary>
    private static SnakeGameHandler SnakeScene(int level)
    {
        // The object is activated only after every field below is set, so Unity's Awake and
        // OnEnable on the handler see a fully wired scene.
        var go = Inactive("SnakeGameHandler");
        var handler = go.AddComponent<SnakeGameHandler>();
        var cell = Prefab("Cell", typeof(Image));
        var cellScript = cell.AddComponent<SnakeCell>();
        cellScript.DebugText = Child(cell, "Debug", typeof(Text)).GetComponent<Text>();
        handler.SnakePiecePrefab = cell;
        handler.SnakeBoardParent = Child(go, "Board", typeof(CanvasGroup));
        // Foods differ in score and part count: radish gives 10 and 1, carrot 20 and 2, banana 50
        // and 3. The first test reads the score back to tell which food was eaten.
        handler.SnakeNavetPrefab = Food(SnakeFoodType.RADIS, 10, 1);
        handler.SnakeCarrotPrefab = Food(SnakeFoodType.CARROT, 20, 2);
        handler.SnakeBananaPrefab = Food(SnakeFoodType.BANANA, 50, 3);
        handler.SnakeMolePrefab = Prefab("Mole", typeof(Animator), typeof(SnakeWall));
        handler.SnakeMolePrefab.tag = "SnakeWall";
        handler.SnakeMonsterPrefab = Prefab("Monster", typeof(Animator), typeof(SnakeMonster));
        handler.SnakeKamaPrefab = Bonus(SnakeBonusType.KAMA);
        handler.SnakeInvulnerabilityPrefab = Bonus(SnakeBonusType.INVUL);
        handler.SnakeBombPrefab = Bonus(SnakeBonusType.BOMB);
        handler.SnakeUI = Wire(Child(go, "UI").AddComponent<SnakeUI>());
        handler.VersusRoot = Wire(Child(go, "Versus").AddComponent<VersusUIRoot>());
        Wire(handler);
        go.SetActive(true);

        // The local is not kept; the tests reach the snake through
        // SnakeGameHandler.Instance.Snake.
        var snake = new GameObject("Snake").AddComponent<Snake>();
        var part = Prefab("Part").AddComponent<SnakePart>();
        part.HeadPrefab = Prefab("Head", typeof(Animator));
        part.BodyPrefab = Prefab("Body", typeof(Animator));
        part.BlackPrefab = Prefab("Black", typeof(Animator));
        snake.SnakePartPrefab = part.gameObject;
        snake.FxShield = Prefab("Shield", typeof(Animator));
        snake.FxBombSmall = Prefab("BombSmall");
        snake.FxBombBig = Prefab("BombBig");

        MiniGameScene(SnakeId, level, go);
        return handler;
    }

    private static GameObject Food(SnakeFoodType type, int score, int parts)
    {
        var food = Prefab(type.ToString()).AddComponent<SnakeFood>();
        food.FoodType = type;
        food.Score = score;
        food.PartCount = parts;
        food.DestroyFx = Prefab("FoodFX");
        return food.gameObject;
    }

    private static GameObject Bonus(SnakeBonusType type)
    {
        var bonus = Prefab(type.ToString()).AddComponent<SnakeBonus>();
        bonus.Type = type;
        bonus.CoinCollectPrefab = Prefab("Coin");
        bonus.DestroyFx = Prefab("BonusFX");
        bonus.Icon = Child(bonus.gameObject, "Icon", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        return bonus.gameObject;
    }

    private static Snake Snake
    {
        get { return SnakeGameHandler.Instance.Snake; }
    }

    private static (int, int) Head
    {
        get { return (Snake.Head.X, Snake.Head.Y); }
    }

    /// <summary>
    /// Moves one cell on a wrapping 10 x 10 board whose y grows downward, so dir.y is subtracted;
    /// adding 10 keeps the value non-negative before the modulo. For example, from (5, 9) going
    /// down gives y = 9 + 1 + 10 = 20, which becomes 0, so the result is (5, 0).
    /// </summary>
    private static (int, int) Next((int x, int y) from, Vector2 dir)
    {
        return (((int)(from.x + dir.x) + 10) % 10, ((int)(from.y - dir.y) + 10) % 10);
    }

    /// <summary>
    /// The player: at each new cell, turns with the buttons toward the nearest wanted piece,
    /// never into a mole, a monster, a bonus or the body. Plays until done holds.
    /// </summary>
    private static bool Play(System.Func<bool> done, int maxFrames, System.Func<SnakePiece, bool> wanted)
    {
        // Starting at (-1, -1) makes the first visible head count as a new cell. Deciding once per
        // cell stops the same button being pressed on every frame.
        var last = (-1, -1);
        for (int i = 0; i < maxFrames; i++)
        {
            if (done())
                return true;
            if (Snake.Head != null && !Snake.Head.Dying && Head != last)
            {
                last = Head;
                var targets = Object.FindObjectsOfType<SnakePiece>().Where(p => !p.Dying && wanted(p)).ToList();
                var board = SnakeGameHandler.Instance.SnakeBoard;
                // A reverse move is never tried. A direction is kept only if the next cell is
                // empty or its most valuable piece is wanted. OrderBy is stable, so this order
                // breaks ties, and with no targets every score is 0 and down wins if it is
                // allowed.
                var dirs = new[] { Vector2.down, Vector2.left, Vector2.right, Vector2.up }
                    .Where(d => d != -Snake.Head.Direction)
                    .Where(d =>
                    {
                        var (x, y) = Next(Head, d);
                        var piece = board[x, y].GetMostValuableContainingPiece();
                        return piece == null || wanted(piece);
                    })
                    .OrderBy(d =>
                    {
                        var (x, y) = Next(Head, d);
                        // Wrap-around Manhattan distance, per axis min(|d|, 10 - |d|). For
                        // example, a target at x 1 from x 8 gives |-7| = 7, then 10 - 7 = 3.
                        return targets.Count == 0 ? 0 : targets.Min(t => Mathf.Min(Mathf.Abs(t.X - x), 10 - Mathf.Abs(t.X - x)) + Mathf.Min(Mathf.Abs(t.Y - y), 10 - Mathf.Abs(t.Y - y)));
                    }).ToList();
                // If every direction is blocked, no button is pressed and the snake carries on
                // straight.
                if (dirs.Count > 0)
                    Turn(dirs[0]);
            }
            FrameDriver.Step();
        }
        // Checking done once more after the last frame counts a condition met on the final step.
        return done();
    }

    /// <summary>
    /// Any vector that is not left, right or up presses down.
    /// </summary>
    private static void Turn(Vector2 dir)
    {
        if (dir == Vector2.left) Snake.ButtonLeft();
        else if (dir == Vector2.right) Snake.ButtonRight();
        else if (dir == Vector2.up) Snake.ButtonUp();
        else Snake.ButtonDown();
    }

    private static bool NeededFood(SnakePiece p)
    {
        var food = p.GetComponent<SnakeFood>();
        if (food == null)
            return false;
        int[] need = { 3, 2, 1 };
        // A food is wanted while its counter text has not reached the full count. Because && binds
        // tighter than ||, each line pairs one counter with one food type.
        return SnakeGameHandler.Instance.SnakeUI.RadishFood.text != "3 / 3" && food.FoodType == SnakeFoodType.RADIS
            || SnakeGameHandler.Instance.SnakeUI.CarrotFood.text != "2 / 2" && food.FoodType == SnakeFoodType.CARROT
            || SnakeGameHandler.Instance.SnakeUI.BananaFood.text != "1 / 1" && food.FoodType == SnakeFoodType.BANANA;
    }

    [Fact]
    public void TheSnakeMovesEatsGrowsAndScoresUntilTheLevelsFoodsAreEaten()
    {
        var handler = SnakeScene(0);
        TapToStart();
        var common = CommonMiniGameHandler.Instance;

        // Once the board has faded in: the head at (5, 5) going down, five foods, each kind.
        Assert.True(FrameDriver.RunUntil(() => Snake.gameObject.activeSelf && Snake.Head != null, 60));
        Assert.Equal((5, 5), Head);
        Assert.Equal(5, Object.FindObjectsOfType<SnakeFood>().Length);
        Assert.Equal(3, Object.FindObjectsOfType<SnakeFood>().Select(f => f.FoodType).Distinct().Count());

        // One cell every half second at level 0, down the board; a swipe right turns it.
        FrameDriver.Run(16);
        // Sixteen frames give one move down from (5, 5), since y grows downward.
        Assert.Equal((5, 6), Head);
        // The swipe starts on the head and moves 0.6 right and 0.1 up. Clearing the touches then
        // ends the gesture.
        Finger(Snake.Head.transform.position, TouchPhase.Began);
        FrameDriver.Step();
        Finger(Snake.Head.transform.position + new Vector3(0.6f, 0.1f, 0), TouchPhase.Moved);
        FrameDriver.Step();
        Input.SetTouches();
        FrameDriver.Run(15);
        Assert.Equal((6, 6), Head);
        Assert.Empty(Snake.SnakeParts);

        // The first food eaten scores its points; the snake grows by its parts, one per move.
        Assert.True(Play(() => common.Score > 0, 900, NeededFood));
        // The score's index in 10, 20, 50 identifies the food, and index + 1 is its part count.
        // For example, a score of 20 gives index 1 and 2 parts.
        var eaten = new[] { 10, 20, 50 }.ToList().IndexOf((int)common.Score);
        Assert.True(eaten >= 0);
        // The eaten food is replaced, so five live foods remain.
        Assert.Equal(5, Object.FindObjectsOfType<SnakeFood>().Count(f => !f.Dying));
        // Since done never holds, this runs exactly 15 frames per expected part, giving the growth
        // time to finish.
        Play(() => false, 15 * (eaten + 1), NeededFood);
        Assert.True(Snake.SnakeParts.Count >= eaten + 1);

        // Three radishes, two carrots and a banana: the level is won.
        Assert.True(Play(() => Object.FindObjectOfType<MiniGameEndDialogController>() != null, 6000, NeededFood));
        var dialog = Object.FindObjectOfType<MiniGameEndDialogController>();
        Assert.True(dialog.Win);
        Assert.Equal(1f, dialog.LevelCompletion);
        // The minimum is 30 + 40 + 50 = 120; any extra food eaten on the way only raises it.
        Assert.True(common.Score >= 3 * 10 + 2 * 20 + 50);
        Assert.Equal("3 / 3", handler.SnakeUI.RadishFood.text);
    }

    [Fact]
    public void TheHeadIntoItsOwnBodyLoses()
    {
        SnakeScene(0);
        TapToStart();
        Assert.True(FrameDriver.RunUntil(() => Snake.gameObject.activeSelf && Snake.Head != null, 60));
        // Four parts keep the body long enough to still fill the cell the head returns to.
        Assert.True(Play(() => Snake.SnakeParts.Count >= 4, 3000, NeededFood));

        // Three turns the same way, one a move: the head comes back onto the body.
        var turns = new[] { Vector2.left, Vector2.up, Vector2.right, Vector2.down };
        // Each entry is a quarter turn the same way from the one before. Three such turns, one per
        // move, trace a square and bring the head back onto the cell behind its starting point.
        int k = System.Array.IndexOf(turns, Snake.Head.Direction);
        for (int t = 1; t <= 3 && !CommonMiniGameHandler.Instance.IsGameOver(); t++)
        {
            var from = Head;
            Turn(turns[(k + t) % 4]);
            // Waits up to 30 frames for the head to leave its cell, or for the loss.
            FrameDriver.RunUntil(() => Head != from || CommonMiniGameHandler.Instance.IsGameOver(), 30);
        }
        // The relaunch offer appears after a loss, and the level stays incomplete.
        Assert.True(FrameDriver.RunUntil(() => Object.FindObjectOfType<RelaunchHandler>() != null, 60));
        Assert.True(SnakeGameHandler.Instance.IsGameOver());
        Assert.True(CommonMiniGameHandler.Instance.LevelCompletion < 1f);
    }

    [Fact]
    public void TheShieldBonusLetsTheHeadBreakOneMoleInsteadOfLosing()
    {
        SnakeScene(0);
        TapToStart();
        Assert.True(FrameDriver.RunUntil(() => Snake.gameObject.activeSelf && Snake.Head != null, 60));

        // The head takes a shield bonus: invulnerable, the shield on its visual.
        Assert.True(Play(() => Snake.IsInvulnerable(), 6000, p => p.GetComponent<SnakeBonus>() != null && p.GetComponent<SnakeBonus>().Type == SnakeBonusType.INVUL));
        // The two animators are the head visual's own and the shield's.
        Assert.Equal(2, Snake.Head.Visual.GetComponentsInChildren<Animator>().Length);

        // Into a mole: the mole dies, the shield is spent and the game goes on.
        Assert.True(Play(() => !Snake.IsInvulnerable(), 300, p => p.GetComponent<SnakeWall>() != null));
        // Single requires exactly one mole on the head's cell, the one that was hit.
        var mole = Object.FindObjectsOfType<SnakeWall>().Single(w => w.X == Snake.Head.X && w.Y == Snake.Head.Y);
        Assert.True(mole.Dying);
        Assert.False(CommonMiniGameHandler.Instance.IsGameOver());
        // Thirty more frames confirm that the collision did not end the game late.
        FrameDriver.Run(30);
        Assert.False(CommonMiniGameHandler.Instance.IsGameOver());
    }
}
