using System;
using GAF.Core;
using Pelnerix.OMG.Audio;
using UnityEngine;

/// <summary>
/// The chosen egg breaking under the player's taps. Off until the scene handler enables it; each
/// tap plays the next touch sequence, and the fourth breaks the egg and runs OnBreakFX.
/// </summary>
public class TutoEggBreak : MonoBehaviour
{
    private const int TapsToBreak = 4;

    public Action OnBreakFX;

    private int _taps;

    void Awake()
    {
        enabled = false;
    }

    void OnMouseDown()
    {
        if (!enabled)
        {
            return;
        }

        _taps++;
        AudioManager.Play("event:/GUI/GUI_Eggs");

        var clip = GetComponent<GAFBakedMovieClip>();
        clip.settings.wrapMode = GAFInternal.Core.GAFWrapMode.Once;

        if (_taps < TapsToBreak)
        {
            // "Touche_Oeuf" for the first tap, then "Touche_Oeuf02" and "Touche_Oeuf03".
            clip.setSequence("Touche_Oeuf" + (_taps == 1 ? string.Empty : "0" + _taps), true);
            return;
        }

        enabled = false;
        clip.setSequence("Breack_Oeuf", true);
        if (OnBreakFX != null)
        {
            OnBreakFX();
        }
    }
}
