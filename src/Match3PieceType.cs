/// <summary>
/// The five colours are 0 to 4: new pieces are drawn with Random.Range(0, 5) and Match3UI counts
/// them by value. MONSTER and SILVER come after, SILVER above every colour.
/// </summary>
public enum Match3PieceType
{
	BLUE = 0,
	GREEN = 1,
	PURPLE = 2,
	RED = 3,
	YELLOW = 4,
	MONSTER = 5,
	SILVER = 6
}
