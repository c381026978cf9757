using DG.Tweening;
using UnityEngine;

/// <summary>
/// The frost over the main scene while the pet is frozen (InGameUIController.CheckFrostEffect).
/// FrostAmount goes from 0 (none) to 1 (full frost); the component stays enabled while any frost
/// shows.
/// </summary>
public class FrostEffect : MonoBehaviour
{
    [Range(0f, 1f)]
    public float FrostAmount;

    private Tween _tween;

    /// <summary>
    /// Brings the frost in or out over duration seconds. Going out disables the component once
    /// the frost is gone.
    /// </summary>
    public void Activate(bool activate, float duration)
    {
        if (_tween != null)
        {
            _tween.Kill();
        }

        if (activate)
        {
            gameObject.SetActive(true);
            enabled = true;
            _tween = DOTween.To(() => FrostAmount, value => FrostAmount = value, 1f, duration);
        }
        else
        {
            _tween = DOTween.To(() => FrostAmount, value => FrostAmount = value, 0f, duration)
                .OnComplete(() => { enabled = false; });
        }
    }
}
