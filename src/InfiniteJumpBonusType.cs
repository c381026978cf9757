public enum InfiniteJumpBonusType
{
	COIN,
	AIMANT,
	PARA,
	ROCKET,
	SHIELD
}
