using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class Match3Tests : ArcadeScene
{
    private const int Match3Id = 2;

    /// <summary>
    /// The Match3 scene: the board with its piece pool (piece with a one-cell collider, colour and
    /// special sprites, meteor), pet, effects and coin; the handler with its UI; the gel textures.
    /// </summary>
    private static Match3GameHandler Match3Scene(int level)
    {
        foreach (var color in new[] { "bleu", "vert", "rose", "rouge", "jaune", "blanc" })
            Resources.Register("textures/miniGames/Common/Gelee/" + color, new Texture2D(64, 64));
        foreach (var special in new[] { "coeur_bonus", "bomb_bonus", "speed_bonus" })
            Resources.Register("textures/miniGames/Common/" + special, new Texture2D(64, 64));

        var boardGo = Inactive("Match3Board");
        var piece = Prefab("Piece", typeof(BoxCollider2D));
        piece.GetComponent<BoxCollider2D>().size = Vector2.one;
        var pieceScript = piece.AddComponent<Match3Piece>();
        pieceScript.ItemImage = Child(piece, "Item", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        pieceScript.GelyColor = Child(piece, "Gely", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        pieceScript.Meteor = Child(piece, "Meteor");
        boardGo.AddComponent<GameObjectPooler>().PooledObject = piece;
        Wire(boardGo.AddComponent<Match3Board>());

        var go = Inactive("Match3GameHandler");
        var handler = go.AddComponent<Match3GameHandler>();
        handler.UIRoot = Wire(Child(go, "UI").AddComponent<Match3UI>());
        handler.VersusRoot = Wire(Child(go, "Versus").AddComponent<VersusUIRoot>());
        Wire(handler);
        boardGo.SetActive(true);
        go.SetActive(true);
        MiniGameScene(Match3Id, level, go);
        return handler;
    }

    private static Match3Board Board
    {
        get { return Match3Board.Instance; }
    }

    private static Match3PieceType Type(int x, int y)
    {
        return Board.Get(x, y).PieceType;
    }

    /// <summary>
    /// The longest line through (x, y) if it held this type.
    /// </summary>
    private static int Line(int x, int y, Match3PieceType type, int skipX, int skipY)
    {
        int Run(int dx, int dy)
        {
            int n = 0;
            for (int i = x + dx, j = y + dy; Board.Get(i, j) != null && !(i == skipX && j == skipY) && Type(i, j) == type; i += dx, j += dy)
                n++;
            return n;
        }
        return Mathf.Max(1 + Run(1, 0) + Run(-1, 0), 1 + Run(0, 1) + Run(0, -1));
    }

    /// <summary>
    /// The first swap with a neighbour (right or up) whose longest line is as asked (0: none).
    /// </summary>
    private static (int x, int y, int dx, int dy) FindSwap(System.Func<int, bool> longest)
    {
        for (int x = 0; x < 9; x++)
            for (int y = 0; y < 9; y++)
                foreach (var (dx, dy) in new[] { (1, 0), (0, 1) })
                {
                    if (Board.Get(x + dx, y + dy) == null)
                        continue;
                    int a = Line(x + dx, y + dy, Type(x, y), x, y), b = Line(x, y, Type(x + dx, y + dy), x + dx, y + dy);
                    int best = Mathf.Max(a, b);
                    if (longest(best < 3 ? 0 : best))
                        return (x, y, dx, dy);
                }
        throw new System.InvalidOperationException("no such swap");
    }

    /// <summary>
    /// The finger presses the piece and drags it more than half a cell toward its neighbour, then
    /// the swap and its cascades play out.
    /// </summary>
    private static void Drag((int x, int y, int dx, int dy) swap)
    {
        var piece = Board.Get(swap.x, swap.y);
        var from = piece.transform.position;
        var to = Board.Get(swap.x + swap.dx, swap.y + swap.dy).transform.position;
        Input.mousePosition = Camera.main.WorldToScreenPoint(from);
        piece.SendMessage("OnMouseDown");
        piece.SendMessage("OnMouseDrag");
        Input.mousePosition = Camera.main.WorldToScreenPoint(from + (to - from) * 0.8f);
        piece.SendMessage("OnMouseDrag");
        piece.SendMessage("OnMouseUp");
        FrameDriver.Run(60);
        Assert.True(FrameDriver.RunUntil(() => !Match3Piece.Moving, 300));
    }

    private static int Moves(Match3GameHandler handler)
    {
        FrameDriver.Step();
        return int.Parse(handler.MoveCountText.text);
    }

    [Fact]
    public void ASwapMakingALineClearsItScoresAndRefillsOneMakingNoneIsUndone()
    {
        var handler = Match3Scene(0);
        TapToStart();
        var common = CommonMiniGameHandler.Instance;
        Assert.Equal(15, Moves(handler));

        // A swap making no line: the pieces go back, nothing scores and no move is spent.
        var bad = FindSwap(n => n == 0);
        var types = new[] { Type(bad.x, bad.y), Type(bad.x + bad.dx, bad.y + bad.dy) };
        var position = Board.Get(bad.x, bad.y).transform.position;
        Drag(bad);
        Assert.Equal(types, new[] { Type(bad.x, bad.y), Type(bad.x + bad.dx, bad.y + bad.dy) });
        Assert.True(Vector3.Distance(position, Board.Get(bad.x, bad.y).transform.position) < 0.05f);
        Assert.Equal(0f, common.Score);
        Assert.Equal(15, Moves(handler));

        // A swap making a line of three: 10 points a piece, a move spent, the board full again.
        var good = FindSwap(n => n == 3);
        Drag(good);
        Assert.True(common.Score >= 30);
        Assert.Equal(0, common.Score % 10);
        Assert.Equal(14, Moves(handler));
        for (int x = 0; x < 9; x++)
            for (int y = 0; y < 9; y++)
                Assert.NotNull(Board.Get(x, y));
        Assert.True(handler.UIRoot.GetLevelCompletion() > 0);

        // Swaps until the moves run out: the game ends, lost unless every goal is full.
        while (Object.FindObjectOfType<RelaunchHandler>() == null && Object.FindObjectOfType<MiniGameEndDialogController>() == null)
        {
            var swap = FindSwap(n => n >= 3);
            Drag(swap);
        }
        Assert.True(handler.IsGameOver());
        Assert.Equal(0, Moves(handler));
    }

    [Fact]
    public void ASwapMakingALineOfFourLeavesASpeedCellAndOfFiveADynamite()
    {
        Match3Scene(0);
        TapToStart();

        // A board without two equal neighbours, then a line broken at (3, row) whose missing
        // piece waits just above it; the board is told of the new swap as it learns of its own.
        void Lay(int row, Match3PieceType color, params int[] columns)
        {
            for (int x = 0; x < 9; x++)
                for (int y = 0; y < 9; y++)
                {
                    Board.Get(x, y).PieceType = (Match3PieceType)((x + 2 * y) % 5);
                    Board.Get(x, y).SpecialType = Match3SpecialType.NONE;
                }
            foreach (var x in columns)
                Board.Get(x, row).PieceType = color;
            Board.Get(3, row + 1).PieceType = color;
            Board.TestIsSwappable(Board.Get(3, row));
        }

        // Four in a line: a speed cell of their colour on the cell the piece was swapped into.
        Lay(4, Match3PieceType.BLUE, 1, 2, 4);
        Drag((3, 5, 0, -1));
        Assert.Equal(Match3SpecialType.SPEED_CELL, Board.Get(3, 4).SpecialType);
        Assert.Equal(Match3PieceType.BLUE, Type(3, 4));
        Assert.True(CommonMiniGameHandler.Instance.Score >= 40);

        // Five: a dynamite.
        Lay(1, Match3PieceType.YELLOW, 1, 2, 4, 5);
        Drag((3, 2, 0, -1));
        Assert.Equal(Match3SpecialType.DYNAMITE_CELL, Board.Get(3, 1).SpecialType);
        Assert.Equal(Match3PieceType.YELLOW, Type(3, 1));
    }

    [Fact]
    public void ALineHoldingASpeedCellClearsItsRowEachPieceScoredOnce()
    {
        Match3Scene(0);
        TapToStart();

        // A board without two equal neighbours, then a blue line of three to be made at (3, 4)
        // whose first piece is a speed cell: it clears the whole row, nine pieces at 10 points.
        for (int x = 0; x < 9; x++)
            for (int y = 0; y < 9; y++)
            {
                Board.Get(x, y).PieceType = (Match3PieceType)((x + 2 * y) % 5);
                Board.Get(x, y).SpecialType = Match3SpecialType.NONE;
            }
        Board.Get(1, 4).PieceType = Board.Get(2, 4).PieceType = Board.Get(3, 5).PieceType = Match3PieceType.BLUE;
        Board.Get(1, 4).SpecialType = Match3SpecialType.SPEED_CELL;
        Board.TestIsSwappable(Board.Get(3, 4));
        Drag((3, 5, 0, -1));
        Assert.Equal(90f, CommonMiniGameHandler.Instance.Score);
    }
}
