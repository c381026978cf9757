/// <summary>
/// NONE is 0, so a piece that was never made special is a plain one.
/// </summary>
public enum Match3SpecialType
{
	NONE = 0,
	STAR_CELL = 1,
	DYNAMITE_CELL = 2,
	SPEED_CELL = 3
}
