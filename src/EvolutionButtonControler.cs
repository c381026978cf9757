/*
 * Keeps a row of evolution toggle buttons in sync. SetSprites gives each button the face icon of
 * the breed for its own evolution type, and SetTypeDescription switches on only the button whose
 * type matches.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class EvolutionButtonControler : MonoBehaviour
{
    public List<EvolutionToggleButton> Toggles;

    // Use this for initialization
    public void Awake()
    {
    }

    public void SetSprites(int breed)
    {
        foreach (var button in Toggles)
        {
            button.ChangeSprite(UiFriendUtils.PetIconFace(breed, (int)button.Type));
        }
    }

    public void SetTypeDescription(EvolutionType type)
    {
        foreach (var button in Toggles)
        {
            button.SetOn(type == button.Type);
        }
    }
}
