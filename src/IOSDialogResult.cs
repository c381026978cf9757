using UnityEngine;

/// <summary>
/// Five dialog results, YES at zero, then NO, RATED, REMIND, DECLINED.
/// </summary>
public enum IOSDialogResult
{
    YES,
    NO,
    RATED,
    REMIND,
    DECLINED
}
