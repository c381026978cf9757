using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Full-screen fade kept across scenes. FadeIn darkens the screen, FadeOut clears it, each over
/// the given seconds, then calls back. A new fade completes the running one first, so no callback
/// is lost. The canvas group on the same GameObject is the fade layer.
/// </summary>
public class ScreenFader : MonoBehaviour
{
    public static ScreenFader Instance;

    public CanvasGroup Group;

    private Tween _tween;

    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        if (Group == null)
        {
            Group = GetComponent<CanvasGroup>();
        }
        if (Group == null)
        {
            Group = gameObject.AddComponent<CanvasGroup>();
        }

        Group.alpha = 0f;
        Group.blocksRaycasts = false;
    }

    /// <summary>
    /// Fades to opaque. With blockInput the layer catches touches from the start of the fade
    /// until the next FadeOut ends.
    /// </summary>
    public void FadeIn(float duration, Action callback = null, bool blockInput = false)
    {
        Fade(1f, duration, callback, blockInput, blockInput);
    }

    /// <summary>
    /// Fades back to transparent. With blockInput the layer keeps catching touches until the
    /// fade ends.
    /// </summary>
    public void FadeOut(float duration, Action callback = null, bool blockInput = false)
    {
        Fade(0f, duration, callback, blockInput, false);
    }

    private void Fade(float alpha, float duration, Action callback, bool blockDuring, bool blockAfter)
    {
        if (_tween != null)
        {
            _tween.Kill(true);
        }

        Group.blocksRaycasts = blockDuring;
        _tween = Group.DOFade(alpha, duration).OnComplete(() =>
        {
            _tween = null;
            Group.blocksRaycasts = blockAfter;
            if (callback != null)
            {
                callback();
            }
        });
    }
}
