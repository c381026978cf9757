/*
 * Fills the pet identity panel once in Start from the current pet data: name, translated evolution
 * and age stage, age in days, weight and six evolution-rate percentages. It then enables the pet
 * animation. GetEvolutionText and GetAgeName map enum values to translation keys and fall back to
 * NONE.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public class UiIdentityHandler : MonoBehaviour
{
    public PetAnimationHandler PetAnimationHandler;
    public RectTransform ScrollPanel;
    public Text NameLabel;
    public Text EvolutionLabel;
    public Text StateLabel;
    public Text AgeLabel;
    public Text WeightLebel;
    public Text NormalPercent;
    public Text BeautyPercent;
    public Text DirtyPercent;
    public Text FatPercent;
    public Text KindPercent;
    public Text EvilPercent;

    private void Start()
    {
        // Points the canvas at the main camera.
        GetComponent<Canvas>().worldCamera = Camera.main;

        ScrollIn();

        var petD = GameHandler.Instance.PetDataController;

        // Without pet data, every label keeps its prefab text and the pet animation stays
        // disabled.
        if (petD == null)
        {
            return;
        }

        NameLabel.text = petD.Name;
        EvolutionLabel.text = GetEvolutionText(petD.CurrentLocalEvolution.EvolutionType);
        StateLabel.text = GetAgeName(petD);
        // Elapsed days since StartDate, rounded, e.g. 2.6 days shows 3.
        AgeLabel.text = Mathf.RoundToInt((float)(DateTime.Now - petD.StartDate).TotalDays).ToString(CultureInfo.InvariantCulture);
        // The weight is rounded to a whole number before formatting, so "#.#" never shows a
        // decimal, and a weight of 0 formats as an empty string.
        WeightLebel.text = Mathf.RoundToInt(petD.GetDisplayedWeight()).ToString("#.#");
        var percent = petD.GetEvolutionRates();
        // Rates are fractions, e.g. 0.256 becomes "26%"; n0 adds the current culture's thousands
        // separators.
        NormalPercent.text = (percent[EvolutionType.Normal] * 100).ToString("n0") + "%";
        BeautyPercent.text = (percent[EvolutionType.Gorgeous] * 100).ToString("n0") + "%";
        DirtyPercent.text = (percent[EvolutionType.Dirty] * 100).ToString("n0") + "%";
        FatPercent.text = (percent[EvolutionType.Fat] * 100).ToString("n0") + "%";
        KindPercent.text = (percent[EvolutionType.Reflection] * 100).ToString("n0") + "%";
        EvilPercent.text = (percent[EvolutionType.Evil] * 100).ToString("n0") + "%";

        // The animation is enabled, updated and then reset, in that order.
        PetAnimationHandler.Enabled = true;
        PetAnimationHandler.UpdateStaticAnim();
        PetAnimationHandler.ResetStaticAnim();
    }

    /// <summary>
    /// Public and static so that other screens can reuse the same evolution labels; any unlisted
    /// value shows NONE.
    /// </summary>
    public static string GetEvolutionText(EvolutionType evolution)
    {
        switch (evolution)
        {
            case EvolutionType.Dirty:
                return TranslationBase.Instance.GetTranslationFor("IDENTITY_DIRTY");
            case EvolutionType.Evil:
                return TranslationBase.Instance.GetTranslationFor("IDENTITY_BRAK");
            case EvolutionType.Fat:
                return TranslationBase.Instance.GetTranslationFor("IDENTITY_FAT");
            case EvolutionType.Reflection:
                return TranslationBase.Instance.GetTranslationFor("IDENTITY_BONTA");
            case EvolutionType.Gorgeous:
                return TranslationBase.Instance.GetTranslationFor("IDENTITY_CHARMING");
            case EvolutionType.Normal:
                return TranslationBase.Instance.GetTranslationFor("IDENTITY_NEUTRAL");
            default:
                return TranslationBase.Instance.GetTranslationFor("NONE");
        }
    }

    /// <summary>
    /// Any AgeType other than the four listed shows NONE.
    /// </summary>
    private string GetAgeName(PetDataController petData)
    {
        switch (petData.CurrentLocalEvolution.AgeType)
        {
            case AgeType.BABY:
                return TranslationBase.Instance.GetTranslationFor("AGE_BABY");
            case AgeType.CHILD:
                return TranslationBase.Instance.GetTranslationFor("AGE_CHILD");
            case AgeType.ADULT:
                return TranslationBase.Instance.GetTranslationFor("AGE_ADULT");
            case AgeType.MATURE:
                return TranslationBase.Instance.GetTranslationFor("AGE_MATURE");
            default:
                return TranslationBase.Instance.GetTranslationFor("NONE");
        }
    }

    public void ScrollIn()
    {
        
    }

    public void ScrollOut()
    {
        
    }
}
