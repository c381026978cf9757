/*
 * Holds the sprites used by shape squares and board cells, and registers fourteen shape prefabs
 * with their grid definitions and minimum levels in Awake. RandomShape then picks uniformly among
 * the shapes unlocked for a level, and callers read the prefab and definition from the returned
 * ShapeDefinition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TenTenShapeManager : MonoBehaviour
{
    /// <summary>
    /// TenTenSquare and TenTenPiece read these sprites through GetComponentInParent, so this
    /// component must sit above them in the hierarchy.
    /// </summary>
    public Sprite SquareEmptySprite;
    public Sprite SquareRedSprite;
    public Sprite SquareGreenSprite;
    public Sprite SquareBlueSprite;
    public Sprite SquarePinkSprite;
    public Sprite SquareYellowSprite;

    public TenTenShape ShapePrefab01;
    public TenTenShape ShapePrefab02;
    public TenTenShape ShapePrefab03;

    public TenTenShape ShapePrefab04;
    public TenTenShape ShapePrefab05;
    public TenTenShape ShapePrefab06;
    public TenTenShape ShapePrefab07;
    public TenTenShape ShapePrefab08;
    public TenTenShape ShapePrefab09;

    public TenTenShape ShapePrefab10;
    public TenTenShape ShapePrefab11;
    public TenTenShape ShapePrefab12;
    public TenTenShape ShapePrefab13;
    public TenTenShape ShapePrefab14;

    /// <summary>
    /// Filled only in Awake; before that, RandomShape has nothing to choose from.
    /// </summary>
    private readonly List<ShapeDefinition> _shapes = new List<ShapeDefinition>();

    public void Awake()
    {
        // Each inner array is one row of the shape and each entry one column; this one is a single
        // cell.
        AddShape(0, ShapePrefab01, new[,]
        {
            {TenTenSquareType.Color}
        });

        AddShape(0, ShapePrefab02, new[,]
        {
            {TenTenSquareType.Color, TenTenSquareType.Color}
        });

        AddShape(0, ShapePrefab03, new[,]
        {
            {TenTenSquareType.Color},
            {TenTenSquareType.Color}
        });

        // Level 1 adds four three-cell corner shapes; Empty marks holes inside the bounding box.
        AddShape(1, ShapePrefab04, new[,]
        {
            {TenTenSquareType.Color, TenTenSquareType.Color},
            {TenTenSquareType.Color, TenTenSquareType.Empty}

        });

        AddShape(1, ShapePrefab05, new[,]
        {
            {TenTenSquareType.Color, TenTenSquareType.Color},
            {TenTenSquareType.Empty, TenTenSquareType.Color}
        });

        AddShape(1, ShapePrefab06, new[,]
        {
            {TenTenSquareType.Color, TenTenSquareType.Empty},
            {TenTenSquareType.Color, TenTenSquareType.Color}
        });

        AddShape(1, ShapePrefab07, new[,]
        {
            {TenTenSquareType.Empty, TenTenSquareType.Color},
            {TenTenSquareType.Color, TenTenSquareType.Color}
        });

        // Level 2 adds the 2x2 block, level 3 the straight threes, and level 4 the T shapes.
        AddShape(2, ShapePrefab08, new[,]
        {
            {TenTenSquareType.Color, TenTenSquareType.Color},
            {TenTenSquareType.Color, TenTenSquareType.Color}
        });

        AddShape(3, ShapePrefab09, new[,]
        {
            {TenTenSquareType.Color, TenTenSquareType.Color, TenTenSquareType.Color}
        });

        AddShape(3, ShapePrefab10, new[,]
        {
            {TenTenSquareType.Color},
            {TenTenSquareType.Color},
            {TenTenSquareType.Color}
        });

        AddShape(4, ShapePrefab11, new[,]
        {
            {TenTenSquareType.Empty, TenTenSquareType.Color, TenTenSquareType.Empty},
            {TenTenSquareType.Color, TenTenSquareType.Color, TenTenSquareType.Color}
        });

        AddShape(4, ShapePrefab12, new[,]
        {
            {TenTenSquareType.Color, TenTenSquareType.Color, TenTenSquareType.Color},
            {TenTenSquareType.Empty, TenTenSquareType.Color, TenTenSquareType.Empty}
        });

        AddShape(4, ShapePrefab13, new[,]
        {
            {TenTenSquareType.Color, TenTenSquareType.Empty},
            {TenTenSquareType.Color, TenTenSquareType.Color},
            {TenTenSquareType.Color, TenTenSquareType.Empty}
        });

        AddShape(4, ShapePrefab14, new[,]
        {
            {TenTenSquareType.Empty, TenTenSquareType.Color},
            {TenTenSquareType.Color, TenTenSquareType.Color},
            {TenTenSquareType.Empty, TenTenSquareType.Color}
        });
    }

    /// <summary>
    /// The definition is stored next to the prefab without checking that it matches the prefab's
    /// child squares.
    /// </summary>
    private void AddShape(int minlevel, TenTenShape shape, TenTenSquareType[,] def)
    {
        _shapes.Add(new ShapeDefinition
        {
            MinLevel = minlevel,
            Shape = shape,
            Def = def
        });
    }

    public ShapeDefinition RandomShape(int level = 0)
    {
        // A shape is unlocked when its MinLevel is at or below the level: level 1 allows shapes 01
        // to 07, each with chance 1/7, and level 4 or above allows all fourteen. A negative level
        // leaves the list empty, and indexing it throws.
        var selectable = _shapes.Where(s => s.MinLevel <= level).ToList();
        return selectable[UnityEngine.Random.Range(0, selectable.Count)];
    }

}

public class ShapeDefinition
{
    public int MinLevel;
    public TenTenShape Shape;
    public TenTenSquareType[,] Def;
}
