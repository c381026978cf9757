using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The tutorial's dropping: a tap on it cleans it, then OnEnd runs.
/// </summary>
public class TutoPoo : MonoBehaviour
{
    public Action OnEnd;

    private bool _cleaned;

    void OnMouseDown()
    {
        if (_cleaned)
        {
            return;
        }

        _cleaned = true;
        transform.DOKill();
        Destroy(gameObject);
        if (OnEnd != null)
        {
            OnEnd();
        }
    }
}
