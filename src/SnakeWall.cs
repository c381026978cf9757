/*
 * A board piece that ignores touches, plays a hit animation when killed, and unregisters its
 * object from the game handler when destroyed.
 */
using UnityEngine;

public class SnakeWall : SnakePiece
{
    public SnakeWall()
    {
    }

    public void OnDeath()
    {
        Dying = true;
        Animator animator = GetComponent<Animator>();
        animator.SetBool("hit", true);
    }

    private void OnDestroy()
    {
        SnakeGameHandler.Instance.RemoveMole(gameObject);
    }


    public override void OnTouchPiece(SnakePiece snakePiece)
    {
    }
}
