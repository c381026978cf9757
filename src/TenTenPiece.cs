/*
 * Represents one board cell: it keeps its grid row and column plus a square type and color, and
 * shows that state through a sprite and its alpha. Alpha 0.25 marks a highlighted preview, and
 * alpha 1 marks a placed or cleared cell. Sprites come from the TenTenShapeManager found among its
 * parents in Awake, so the manager must be an ancestor.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class TenTenPiece : MonoBehaviour
{
    private Image _image;
    private TenTenShapeManager _shapeManager;

    private int _row;
    private int _column;

    private TenTenSquareType _type;
    private TenTenSquareColorType _colorType;

    private void Awake()
    {
        _image = GetComponent<Image>();
        _shapeManager = GetComponentInParent<TenTenShapeManager>();
    }

    public int Row()
    {
        return _row;
    }

    public int Column()
    {
        return _column;
    }

    public Image Image()
    {
        return _image;
    }

    public Vector3 Position()
    {
        return _image.rectTransform.position;
    }

    public TenTenSquareColorType ColorType()
    {
        return _colorType;
    }

    /// <summary>
    /// Stores grid coordinates only; the sprite, type and color stay as they were.
    /// </summary>
    public void Init(int row, int column)
    {
        _row = row;
        _column = column;
    }

    /// <summary>
    /// Resets to Empty/None at full opacity, so afterwards IsHighlighted and IsPlaced both return
    /// false.
    /// </summary>
    public void Clear()
    {
        UpdateType(TenTenSquareType.Empty, TenTenSquareColorType.None);
        _image.color = new Color(1f, 1f, 1f, 1f);
    }

    /// <summary>
    /// Shows the given square as a quarter-transparent preview; Place later makes it opaque while
    /// keeping this type and color.
    /// </summary>
    public void Highlight(TenTenSquareType type, TenTenSquareColorType colorType)
    {
        UpdateType(type, colorType);
        _image.color = new Color(1f, 1f, 1f, 0.25f);
    }

    public bool IsHighlighted()
    {
        // Highlight state is read from alpha alone, so any alpha at or below 0.25 counts as
        // highlighted.
        return _image.color.a <= 0.25f;
    }

    public void Place()
    {
        _image.color = new Color(1f, 1f, 1f, 1f);
    }

    /// <summary>
    /// A cell is placed only when it is non-empty and opaque; a highlighted colored cell does not
    /// count.
    /// </summary>
    public bool IsPlaced()
    {
        return _type != TenTenSquareType.Empty && !IsHighlighted();
    }

    /// <summary>
    /// For Empty the color is stored but ignored when choosing the sprite; for Color, a color
    /// outside the five listed throws.
    /// </summary>
    private void UpdateType(TenTenSquareType type, TenTenSquareColorType colorType)
    {
        _type = type;
        _colorType = colorType;

        switch (type)
        {
            case TenTenSquareType.Empty:
                _image.sprite = _shapeManager.SquareEmptySprite;
                break;
            case TenTenSquareType.Color:
                switch (colorType)
                {
                    case TenTenSquareColorType.Red:
                        _image.sprite = _shapeManager.SquareRedSprite;
                        break;
                    case TenTenSquareColorType.Green:
                        _image.sprite = _shapeManager.SquareGreenSprite;
                        break;
                    case TenTenSquareColorType.Blue:
                        _image.sprite = _shapeManager.SquareBlueSprite;
                        break;
                    case TenTenSquareColorType.Pink:
                        _image.sprite = _shapeManager.SquarePinkSprite;
                        break;
                    case TenTenSquareColorType.Yellow:
                        _image.sprite = _shapeManager.SquareYellowSprite;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("colorType", colorType, null);
                }
                break;
            default:
                throw new ArgumentOutOfRangeException("type", type, null);
        }
    }
}
