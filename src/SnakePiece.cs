/*
 * Base for objects that occupy one cell of the snake board. It tracks the piece's grid
 * coordinates, a facing direction that also rotates the transform, and a dying flag that detaches
 * the piece from its board cell. Subclasses decide how they react when another piece touches them.
 */
using DG.Tweening;
using UnityEngine;

public abstract class SnakePiece : MonoBehaviour
{
    public int X;
    public int Y;

    private bool _dying;

    public DG.Tweening.Sequence CurrentSequence;

    public bool Dying
    {
        get { return _dying; }
        set
        {
            _dying = value;
            // Only setting true has side effects: the stored sequence is killed, and the piece
            // leaves the board cell at X, Y, which then recolours itself. X and Y must therefore
            // still name that cell at this point.
            if (_dying)
            {
                CurrentSequence.Kill();
                SnakeGameHandler.Instance.SnakeBoard[X, Y].RemoveContaining(this);
                SnakeGameHandler.Instance.SnakeBoard[X, Y].ApplyColor();
            }
        }
    }

    private Vector2 _direction;

    public Vector2 Direction
    {
        get { return _direction; }
        set
        {
            _direction = value;
            transform.rotation = GetRotationForDirection(_direction);
        }
    }

    /// <summary>
    /// Maps each of the four unit directions to a Z rotation, with up at 0 degrees. Any other
    /// vector, including a diagonal or zero, gets the identity rotation, which is the same as up.
    /// </summary>
    public static Quaternion GetRotationForDirection(Vector2 direction)
    {
        if (direction == Vector2.up)
        {
            return Quaternion.Euler(0, 0, 0);
        }
        if (direction == Vector2.down)
        {
            return Quaternion.Euler(0, 0, 180);
        }
        if (direction == Vector2.left)
        {
            return Quaternion.Euler(0, 0, 90);
        }
        if (direction == Vector2.right)
        {
            return Quaternion.Euler(0, 0, -90);
        }
        return Quaternion.identity;
    }
    public abstract void OnTouchPiece(SnakePiece snakePiece);
}
