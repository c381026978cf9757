/*
 * Vote bonus kinds; None is zero, so it is the default.
 */
using UnityEngine;

public enum BeautyContestVoteBonus
{
    None,
    Kamas1,
    Kamas2,
    Kamas3,
    Ad1,
    Ad2,
    Ad3,
    Gems1,
    Gems2,
    Gems3
}
