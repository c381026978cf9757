public enum InfinitePlatformType
{
	/// <summary>
	/// Normal is 0, the type a platform has until the board manager sets it.
	/// </summary>
	Normal,
	BigJump,
	Fragile,
	Moving
}
