public enum JumpObjectType
{
	/// <summary>
	/// Platform is 0, so board objects are not coins unless set.
	/// </summary>
	PLATFORM,
	COIN,
	METEOR
}
