/*
 * Represents a draggable shape: Init copies its grid definition onto the child squares and keeps
 * the definition and color for the board to read when the shape is highlighted or dropped.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(GridLayoutGroup))]
public class TenTenShape : MonoBehaviour
{
    private TenTenSquare[] _squares;
    private TenTenSquareType[,] _def;
    private TenTenSquareColorType _colorType;

    private void Awake()
    {
        _squares = GetComponentsInChildren<TenTenSquare>();
    }

    public void Init(TenTenSquareType[,] def, TenTenSquareColorType colorType)
    {
        _def = def;
        _colorType = colorType;
        // Cast flattens the 2D array row by row, so {{Color,Color},{Color,Empty}} becomes
        // Color,Color,Color,Empty. This order must match the child order from
        // GetComponentsInChildren, and there must be at least as many children as cells, or the
        // loop goes out of range.
        var list = def.Cast<TenTenSquareType>().ToArray();
        for (var i = 0; i < list.Length; i++)
        {
            _squares[i].Init(list[i], colorType);
        }
    }

    public TenTenSquareType[,] Definition()
    {
        return _def;
    }

    public TenTenSquareColorType ColorType()
    {
        return _colorType;
    }

    public RectTransform FirstSquare()
    {
        return _squares[0].GetComponent<RectTransform>();
    }
}
