using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class TenTenTests : EngineTest
{
    [Fact]
    public void ShapesUnlockWithTheLevel()
    {
        var manager = Make<TenTenShapeManager>();

        var atZero = Enumerable.Range(0, 200).Select(_ => manager.RandomShape(0)).ToList();
        Assert.All(atZero, s => Assert.Equal(0, s.MinLevel));
        Assert.Equal(3, atZero.Distinct().Count());
        var atFour = Enumerable.Range(0, 1000).Select(_ => manager.RandomShape(4)).Distinct().Count();
        Assert.Equal(14, atFour);
        Assert.ThrowsAny<System.ArgumentException>(() => manager.RandomShape(-1));
    }
}

public class TenTenGameTests : ArcadeScene
{
    private const int TenTenId = 5;
    private const float Cell = 0.5f;

    // Rows and columns of the fourteen shape prefabs, in the manager's order.
    private static readonly int[,] ShapeSizes =
        { { 1, 1 }, { 1, 2 }, { 2, 1 }, { 2, 2 }, { 2, 2 }, { 2, 2 }, { 2, 2 }, { 2, 2 }, { 1, 3 }, { 3, 1 }, { 2, 3 }, { 2, 3 }, { 3, 2 }, { 3, 2 } };

    private static TenTenPiece[] _pieces;

    /// <summary>
    /// The TenTen scene: handler with its shape manager and the fourteen shape prefabs (squares laid
    /// out row by row, a collider on the first), the HUD, a 10 x 10 board of pieces under its
    /// collider, and the three slots below it.
    /// </summary>
    private static TenTenGameHandler TenTenScene(int level)
    {
        var go = Inactive("TenTenGameHandler");
        var manager = go.AddComponent<TenTenShapeManager>();
        for (int s = 0; s < 14; s++)
        {
            var shape = Prefab("Shape" + (s + 1), typeof(GridLayoutGroup));
            for (int i = 0; i < ShapeSizes[s, 0]; i++)
            {
                for (int j = 0; j < ShapeSizes[s, 1]; j++)
                {
                    var square = Child(shape, "Square", typeof(Image), typeof(TenTenSquare));
                    square.transform.localPosition = new Vector3(j * Cell, -i * Cell, 0);
                    if (i == 0 && j == 0)
                        square.AddComponent<BoxCollider2D>().size = new Vector2(Cell, Cell);
                }
            }
            typeof(TenTenShapeManager).GetField("ShapePrefab" + (s + 1).ToString("00")).SetValue(manager, shape.AddComponent<TenTenShape>());
        }
        var game = go.AddComponent<TenTenGameHandler>();

        game.Hud = Wire(Child(go, "Hud").AddComponent<TenTenHud>());
        foreach (var counter in new[] { game.Hud.TxtRedCounter, game.Hud.TxtGreenCounter, game.Hud.TxtBlueCounter, game.Hud.TxtPinkCounter, game.Hud.TxtYellowCounter })
            counter.text = "0";

        var boardGo = Child(go, "Board", typeof(BoxCollider2D));
        boardGo.transform.localPosition = new Vector3(0, 1, 0);
        boardGo.GetComponent<BoxCollider2D>().size = new Vector2(10 * Cell, 10 * Cell);
        for (int i = 0; i < 100; i++)
            Child(boardGo, "Piece" + i, typeof(Image), typeof(TenTenPiece)).transform.localPosition = new Vector3((i % 10 - 4.5f) * Cell, (4.5f - i / 10) * Cell, 0);
        game.Board = boardGo.AddComponent<TenTenBoard>();
        game.Board.Rows = game.Board.Columns = 10;
        foreach (var field in typeof(TenTenBoard).GetFields().Where(f => f.FieldType == typeof(ParticleSystem)))
            field.SetValue(game.Board, Prefab(field.Name, typeof(ParticleSystem)).GetComponent<ParticleSystem>());

        game.Slot01 = Slot(go, -1.5f);
        game.Slot02 = Slot(go, 0);
        game.Slot03 = Slot(go, 1.5f);

        go.SetActive(true);
        _pieces = boardGo.GetComponentsInChildren<TenTenPiece>();
        MiniGameScene(TenTenId, level, go);
        return game;
    }

    private static TenTenShapeSlot Slot(GameObject game, float x)
    {
        var slot = Child(game, "Slot", typeof(TenTenShapeSlot));
        slot.transform.localPosition = new Vector3(x, -3, 0);
        return slot.GetComponent<TenTenShapeSlot>();
    }

    private static TenTenShape Shape(TenTenShapeSlot slot)
    {
        return slot.GetComponentInChildren<TenTenShape>();
    }

    private static TenTenPiece Piece(int row, int column)
    {
        return _pieces[row * 10 + column];
    }

    /// <summary>
    /// Drags the slot's shape, as the event system would, so that its first square ends over the
    /// world point (the shape rides 1.5 above the finger), and lets the frame end. True if the slot
    /// let its shape go.
    /// </summary>
    private static bool Drag(TenTenShapeSlot slot, Vector3 firstSquareAt)
    {
        var shape = Shape(slot);
        var finger = new PointerEventData(EventSystem.current) { position = Camera.main.WorldToScreenPoint(firstSquareAt - new Vector3(0, 1.5f, 0)) };
        slot.OnBeginDrag(finger);
        slot.OnDrag(finger);
        slot.OnEndDrag(finger);
        FrameDriver.Step();
        return shape == null;
    }

    private static bool Drag(TenTenShapeSlot slot, int row, int column)
    {
        return Drag(slot, Piece(row, column).transform.position);
    }

    private static bool Fits(TenTenShape shape, int row, int column, int maxRow, int maxColumn)
    {
        var def = shape.Definition();
        for (int i = 0; i < def.GetLength(0); i++)
            for (int j = 0; j < def.GetLength(1); j++)
                if (def[i, j] == TenTenSquareType.Color && (row + i > maxRow || column + j > maxColumn || Piece(row + i, column + j).IsPlaced()))
                    return false;
        return true;
    }

    /// <summary>
    /// Drops the first shape that fits in the top left 8 x 9 cells, where no line can fill.
    /// </summary>
    private static void PlaceAway(TenTenShapeSlot[] slots)
    {
        var placement = (from s in slots from r in Enumerable.Range(0, 8) from c in Enumerable.Range(0, 9)
                         where Fits(Shape(s), r, c, 7, 8) select (s, r, c)).First();
        Assert.True(Drag(placement.s, placement.r, placement.c));
    }

    [Fact]
    public void DraggedShapesFillTheBoardClearFullLinesAndSpendTheMoves()
    {
        var game = TenTenScene(0);
        TapToStart();
        var common = CommonMiniGameHandler.Instance;
        var slots = new[] { game.Slot01, game.Slot02, game.Slot03 };
        Assert.Equal("25", game.Hud.TxtMoveCounter.text);
        Assert.Equal("5", game.Hud.TxtRedMax.text);
        Assert.Equal(3, slots.Select(s => Shape(s).ColorType()).Distinct().Count());

        // Dropped off the board, the shape goes back to its slot and no move is spent.
        var first = Shape(game.Slot01);
        Assert.False(Drag(game.Slot01, new Vector3(8, 8, 0)));
        Assert.Same(first, Shape(game.Slot01));
        Assert.Equal(Vector3.zero, first.transform.localPosition);
        Assert.Equal("25", game.Hud.TxtMoveCounter.text);

        // The bottom row is filled from the left with whatever shape fits next; the colours it
        // holds are noted before the drop that fills it.
        int column = 0, moves = 25;
        var colours = new List<TenTenSquareColorType>();
        while (column < 10)
        {
            var slot = slots.FirstOrDefault(s => Fits(Shape(s), 10 - Shape(s).Definition().GetLength(0), column, 9, 9));
            if (slot == null)
            {
                // No shape fits the row's end: one goes away from it.
                PlaceAway(slots);
                moves--;
                continue;
            }
            var shape = Shape(slot);
            var others = slots.Where(s => s != slot).Select(s => Shape(s).ColorType()).ToList();
            int width = shape.Definition().GetLength(1), height = shape.Definition().GetLength(0);
            if (column + width == 10)
            {
                colours = Enumerable.Range(0, column).Select(c => Piece(9, c).ColorType()).ToList();
                colours.AddRange(Enumerable.Repeat(shape.ColorType(), width));
            }
            Assert.True(Drag(slot, 10 - height, column));
            moves--;

            // A new shape fills the slot at once, of a colour none of the three had.
            var fresh = Shape(slot);
            Assert.NotSame(shape, fresh);
            Assert.DoesNotContain(fresh.ColorType(), others.Append(shape.ColorType()));
            if (column == 0)
            {
                Assert.True(Piece(9, 0).IsPlaced());
                // Onto a placed square, the shape is refused.
                var refused = slots.First(s => s != slot);
                Assert.False(Drag(refused, 9, 0));
                Assert.Equal(moves.ToString(), game.Hud.TxtMoveCounter.text);
            }
            column += width;
        }

        // The full row cleared: 150 + 150 per line and 2 + 2 coins, each colour counted to its
        // target. Squares of upright shapes above it stay.
        Assert.Equal(moves.ToString(), game.Hud.TxtMoveCounter.text);
        Assert.All(Enumerable.Range(0, 10), c => Assert.False(Piece(9, c).IsPlaced()));
        Assert.Equal(300f, common.Score);
        Assert.Equal(4, common.Coins);
        Assert.Equal(Math.Min(5, colours.Count(c => c == TenTenSquareColorType.Blue)).ToString(), game.Hud.TxtBlueCounter.text);
        Assert.Equal(Math.Min(5, colours.Count(c => c == TenTenSquareColorType.Red)).ToString(), game.Hud.TxtRedCounter.text);
        Assert.Equal(300f.ToString(), game.Hud.TxtScore.text);

        // The other moves go away from the bottom row; the last one loses the game and the retry
        // is offered. Drags are off from then on.
        while (moves > 0)
        {
            PlaceAway(slots);
            moves--;
            Assert.Equal(moves.ToString(), game.Hud.TxtMoveCounter.text);
        }
        Assert.True(game.IsGameOver());
        Assert.True(StepUntil(() => Object.FindObjectOfType<RelaunchHandler>() != null, 60));
        Assert.Equal(300f, common.Score);
        float counted = new[] { game.Hud.TxtRedCounter, game.Hud.TxtGreenCounter, game.Hud.TxtBlueCounter, game.Hud.TxtPinkCounter, game.Hud.TxtYellowCounter }.Sum(t => int.Parse(t.text));
        Assert.Equal(counted / 25f, common.LevelCompletion);
        Assert.False(Drag(game.Slot01, 9, 0));

        // Turned down, the game ends: the end dialog shows over empty slots.
        Object.FindObjectOfType<RelaunchHandler>().Cancel();
        Assert.True(StepUntil(() => Object.FindObjectOfType<MiniGameEndDialogController>() != null, 60));
        Step();
        Assert.All(slots, s => Assert.Equal(0, s.transform.childCount));
    }
}
