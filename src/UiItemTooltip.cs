/*
 * Item tooltip canvas that fades in on Start and is filled by InitTooltipWithItem. The name gets a
 * level suffix when level is above 0, and a tendency block shows the stat bonus for that level. A
 * switch on the item type then fills the food stat panes, the soap pane or the description.
 * ResetUI hides the description, the food stats panel and the soap pane.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Start sets this Canvas's world camera, so the component must be present.
/// </summary>
[RequireComponent(typeof(Canvas))]
public class UiItemTooltip : MonoBehaviour
{
    public Text ItemName;
    public Text ItemDesc;
    public CanvasGroup TooltipPanel;

    // FOOD CHARACS PANE
    public GameObject CharacsPanel;

    public UiItemTooltipCharac HealthPane;
    public UiItemTooltipCharac JoycePane;
    public UiItemTooltipCharac FoodPane;
    public UiItemTooltipCharac EnergyPane;
    public UiItemTooltipCharac WeightPane;

    public UiItemTooltipCharac BeautyPane;
    public UiItemTooltipCharac DirtyPane;

    // BEAUTY CONTEST PANE
    public GameObject TendencyGo;
    public Image TendencyBg;
    public Image TendencyIcon;
    public Text StatText;

    // SOAP AND SKIN PANE
    public GameObject SkinAndSoapPane;

    void Start() {
        GetComponent<Canvas>().worldCamera = Camera.main;
        TooltipPanel.alpha = 0;
        // Fades the panel from fully transparent to opaque over 0.2 seconds using DOTween.
        TooltipPanel.DOFade(1, 0.2f);
    }

    public void InitTooltipWithItem(ItemInfo itemInfo, int level = 0)
    {
        PetDataController dataController = GameHandler.Instance.PetDataController;
        int petId = dataController.PetData.DrarovioTypeId;

        LocalEvolution evolution = dataController.CurrentLocalEvolution;
        ItemType itemType = itemInfo.ItemType;


        // The default level 0, or any negative level, means no level suffix and no tendency block.
        bool haveStat = level > 0;
            
        // Example: level 3 gives the translated name, a space and the ItemLevel translation filled
        // with "3".
        ItemName.text = itemInfo.GetTranslatedName() + (!haveStat ? string.Empty : " " + TranslationBase.Instance.GetTranslationFor("ItemLevel", level.ToString()));
        if (haveStat)
        {
            int evolutionType = (int)PetDataController.GetEvolutionTypeFromStat(itemInfo.ItemStatType);
            TendencyGo.SetActive(true);
            TendencyBg.color = UiFriendUtils.EvolutionColor(evolutionType);
            TendencyIcon.sprite = UiFriendUtils.PetIconFace(petId, evolutionType);
            double skinValue = PetDataController.GetSkinItemStatBonusForLevelForDisplay(level);
            // Skin items show the skin bonus for the level and all other items the decoration
            // bonus; the skin value is computed either way.
            StatText.text = "+" + (itemInfo.ItemType != ItemType.Skin ? PetDataController.GetDecorationItemStatBonusForLevelForDisplay(level) : skinValue);
            
        }

        switch (itemType)
        {
            case ItemType.None:
                break;
            case ItemType.Food:
                // Food items must be FoodItemInfo, otherwise the cast throws InvalidCastException.
                FoodItemInfo foodItem = (FoodItemInfo)itemInfo;
                if (foodItem.HasCharacs())
                {
                    CharacsPanel.SetActive(true);
                }
                // Zero-valued panes are hidden, and nothing in this class reactivates them, so a
                // pane hidden once stays hidden on this instance.
                if (foodItem.Health == 0)
                {
                    HealthPane.gameObject.SetActive(false);
                }
                else
                {
                    HealthPane.Value.text = GetCharacText(foodItem.Health, 1f);                    
                }
                if (foodItem.Happiness == 0)
                {
                    JoycePane.gameObject.SetActive(false);
                }
                else
                {
                    // Happiness and satiety are scaled and colored by the current evolution's
                    // eating factors; health uses factor 1 and stays white.
                    JoycePane.Value.text = GetCharacText(foodItem.Happiness, evolution.EatHappinessFactor);
                }
                if (foodItem.Satiety == 0)
                {
                    FoodPane.gameObject.SetActive(false);
                }
                else
                {
                    FoodPane.Value.text = GetCharacText(foodItem.Satiety, evolution.EatHungrinessFactor);
                }
                if (foodItem.EnergyBonus == 0)
                {
                    EnergyPane.gameObject.SetActive(false);
                }
                else
                {
                    // Energy and calories show their raw value, with a plus sign when positive and
                    // with no factor or color.
                    EnergyPane.Value.text = (foodItem.EnergyBonus > 0 ? "+" : string.Empty) + foodItem.EnergyBonus;
                }
                if (foodItem.Calories == 0)
                {
                    WeightPane.gameObject.SetActive(false);
                }
                else
                {
                    WeightPane.Value.text = (foodItem.Calories > 0 ? "+" : string.Empty) + foodItem.Calories;
                }
                break;
            case ItemType.Treatment:
                TreatmentItemInfo treatmentItem = (TreatmentItemInfo)itemInfo;
                // Only soap fills the skin and soap pane; every treatment shows its description.
                if (treatmentItem.TreatmentType == TreatmentType.Soap)
                {
                    SkinAndSoapPane.SetActive(true);
                    DirtyPane.Value.text = "-" + treatmentItem.AdditionnalData.DirtinessLoss;
                    BeautyPane.Value.text = "+" + treatmentItem.AdditionnalData.BeautyBonus;
                }
                ItemDesc.gameObject.SetActive(true);
                ItemDesc.text = itemInfo.GetTranslatedDescription();
                break;
            case ItemType.Skin:
                ItemDesc.gameObject.SetActive(false);
                break;
            case ItemType.Decoration:
                ItemDesc.gameObject.SetActive(false);
                break;
            case ItemType.Background:
                ItemDesc.gameObject.SetActive(true);
                ItemDesc.text = itemInfo.GetTranslatedDescription();
                break;
            case ItemType.KamasPack:
            case ItemType.GemsPack:
                ItemDesc.gameObject.SetActive(true);
                ItemDesc.text = itemInfo.GetTranslatedDescription();
                break;
            default:
                // Any item type not listed here throws.
                throw new ArgumentOutOfRangeException();
        }
    }

    string GetCharacText(float value, float factor = 1.0f)
    {
        // The sign comes from the raw value, and the product is truncated toward zero: value 10
        // with factor 1.25 gives <color=#008000ff>+12</color>, and value -7 with factor 0.5 gives
        // <color=#800000ff>-3</color>.
        return "<color=" + GetColorForFactor(factor) + ">" + (value > 0 ? "+" : string.Empty) + ((int) (value*factor)) + "</color>";
    }

    string GetColorForFactor(float factor)
    {
        // A factor approximately equal to 1 is white, above 1 green and below 1 dark red.
        return !Mathf.Approximately(factor, 1f)
            ? (factor > 1f
                ? "#008000ff"
                : "#800000ff")
            : "#ffffffff";
    }

    /// <summary>
    /// TendencyGo and the single stat panes keep their current state.
    /// </summary>
    public void ResetUI()
    {
        ItemDesc.gameObject.SetActive(false);
        CharacsPanel.SetActive(false);
        SkinAndSoapPane.SetActive(false);
    }
}
