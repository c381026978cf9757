/*
 * Drives the three start-screen clips: SetProgress maps a 0–1 fraction onto a frame of the egg
 * clip, and FadeAlpha tweens all three clips to transparent over one second before the scene
 * switch.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using GAF.Core;

public class StartUiController : MonoBehaviour 
{
    [HideInInspector]
    public GAFBakedMovieClip Logo;
    [HideInInspector]
    public GAFBakedMovieClip Roto;
    [HideInInspector]
    public GAFBakedMovieClip Egg;
        
    private void Start ()
    {
    }

    public void FadeAlpha()
    {
        DOTween.To(() => Logo.GetAlpha(), (float a) => Logo.SetAlpha(a), 0, 1.0f);
        DOTween.To(() => Roto.GetAlpha(), (float a) => Roto.SetAlpha(a), 0, 1.0f);
        DOTween.To(() => Egg.GetAlpha(), (float a) => Egg.SetAlpha(a), 0, 1.0f);
    }

    public void FadeBlack()
    {
        GetComponentInChildren<Image>().DOColor(Color.black, 1.0f);
    }

    /// <summary>
    /// Current egg frame over its frame count, e.g. frame 30 of 120 gives 0.25.
    /// </summary>
    public float GetProgress()
    {
        return (float)Egg.GetCurrentFrame() / (float)Egg.GetFramesCount();
    }

    public void SetProgress(float percent)
    {
        // The frame is rounded from frames × percent, e.g. 0.5 on a 120-frame clip stops on frame
        // 60.
        Egg.gotoAndStop((uint)(Mathf.RoundToInt(Egg.GetFramesCount() * percent)));
    }
}
