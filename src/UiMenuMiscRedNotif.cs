/*
 * Lights a red dot, without a number, when the sum of versus requests, versus results, friend
 * requests and (10 − Creeps) is above zero, checked once per second.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class UiMenuMiscRedNotif : MonoBehaviour
{
    private CanvasGroup _cg;

    private void Awake()
    {
        _cg = GetComponent<CanvasGroup>();
        _cg.alpha = 0;
        InvokeRepeating("UpdateFlappy", 0, 1.0f); 
    }

    void UpdateFlappy()
    {
        // (10 − Creeps) adds 3 when Creeps is 7; a value above 10 makes this term negative.
        var count = VersusRequestManager.Instance.Requests().Count 
            + VersusResultManager.Instance.Results().Count 
            + FriendsManager.Instance.Requests().Count 
            + (10 - User.Instance.Creeps);
        _cg.alpha = count > 0 ? 1 : 0;
    }
}
