/*
 * Draws one cell of a shape: Init stores the square type and color and picks the matching sprite
 * from the TenTenShapeManager found among its parents in Awake. TenTenShape.Init calls it for each
 * cell of a definition.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class TenTenSquare : MonoBehaviour
{
    private Image _image;
    private TenTenShapeManager _shapeManager;

    private TenTenSquareType _type;
    private TenTenSquareColorType _colorType;

    private void Awake()
    {
        _image = GetComponent<Image>();
        _shapeManager = GetComponentInParent<TenTenShapeManager>();
    }

    /// <summary>
    /// Empty uses the empty sprite whatever the color; Color needs one of the five listed colors,
    /// and any other value, including None, throws.
    /// </summary>
    public void Init(TenTenSquareType type, TenTenSquareColorType colorType)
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
