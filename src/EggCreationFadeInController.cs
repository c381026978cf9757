using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using GAF.Core;

/// <summary>
/// Handles the fade-in animation of egg creation menu.
/// </summary>
public class EggCreationFadeInController : MonoBehaviour
{
    public GAFBakedMovieClip Logo;
    public CanvasGroup EggSesection;
    public CanvasGroup NameSelection;
    public CanvasGroup Footer;

    private void Start()
    {
        // Play logo
        Logo.play();

        // Hide each component, then fade it in.
        EggSesection.alpha = 0f;
        // The delays step by 0.25 s and each fade lasts 1 s, so the sections appear one after
        // another.
        EggSesection.DOFade(1f, 1f).SetDelay(0.25f);
        NameSelection.alpha = 0f;
        NameSelection.DOFade(1f, 1f).SetDelay(0.5f);
        Footer.alpha = 0f;
        Footer.DOFade(1f, 1f).SetDelay(0.75f);
    }
}
