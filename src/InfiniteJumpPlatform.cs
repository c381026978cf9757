using UnityEngine;

/// <summary>
/// A platform of the climb. The board manager sets its type before activating it; a moving one
/// slides side to side, a fragile one breaks after one jump.
/// </summary>
public class InfiniteJumpPlatform : MonoBehaviour
{
	public InfinitePlatformType Type;

	void OnEnable()
	{
		// Pooled platforms come back with a new type, so both are reset on each activation.
		GetComponent<Collider2D>().enabled = true;
		InfiniteJumpBoardObject board = GetComponent<InfiniteJumpBoardObject>();
		if (board != null)
		{
			board.Moving = Type == InfinitePlatformType.Moving;
		}
	}

	/// <summary>
	/// Called by the pet when it jumps off. A fragile platform loses its collider but keeps
	/// scrolling, so it still goes back to the pool when it leaves the screen.
	/// </summary>
	public void OnJump()
	{
		if (Type == InfinitePlatformType.Fragile)
		{
			GetComponent<Collider2D>().enabled = false;
		}
	}
}
