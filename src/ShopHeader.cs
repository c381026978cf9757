/*
 * Fills the detail header for a shop article: name, description, icon, price and currency sprite.
 * Below that it shows either stat-bonus rows or, for level-type items, a current-level to
 * next-level comparison. Fields marked CanBeNull let one component serve layouts that lack some
 * rows, and Display null-checks them. FormatItemStat, however, uses PanelCaracs and
 * PanelCaracsSkin without checks. When a pet animation handler is assigned, skin items are
 * previewed on the animated pet instead of the static icon. Display is the entry point, and the
 * private methods only format its values.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

public class ShopHeader : MonoBehaviour
{
    public Image ItemImage;
    public Text ItemName;
    public Text ItemDesc;
    public Image CurrencyImg;
    public Text CurrencyText;

    [CanBeNull] public PetAnimationHandler PetAnimationHandler;
    
    //Caracs
    [CanBeNull] public Text CaracCalories;
    [CanBeNull] public Text CaracDirty;
    [CanBeNull] public Text CaracBeauty;
    [CanBeNull] public Text CaracHappy;
    [CanBeNull] public Text CaracSatiety;
    [CanBeNull] public Text CaracEnergy;
    [CanBeNull] public Text CaracHealth;
    
    [CanBeNull] public Text MoneyTxt;
    [CanBeNull] public GameObject PanelCaracs;
    [CanBeNull] public GameObject PanelCaracsSkin;
    public Image TendencyIcon;
    public Image CaracArrow;
    
    public GameObject CurrentLevelGo;
    public Text CurrentLevelText;
    public Text CurrentLevelStatText;
    public Text NextLevelText;
    public Text NextLevelStatText;
    
    public Image FatIcon;
    public Image DirtyIcon;
    public Image BeautyIcon;

    private void Awake()
    {
        // Without a handler the header only ever shows the static icon, so the animation setup is
        // skipped.
        if (!PetAnimationHandler)
        {
            return;
        }

        PetAnimationHandler.Enabled = true;
        PetAnimationHandler.UpdateStaticAnim();
        PetAnimationHandler.ResetStaticAnim();
    }

    public void Display(BaseShopArticle article)
    {
        var item = article.Item;
        ItemImage.sprite = item.Icon;
        ItemName.text = item.GetTranslatedName();
        ItemDesc.text = item.GetTranslatedDescription();
        CurrencyText.text = item.Price.ToString();
        // The currency sprite comes from the article passed in, not from shared resources.
        CurrencyImg.sprite = item.IsSoftPrice() ? article.IconKama : article.IconGem;
        var petDataController = GameHandler.Instance.PetDataController;
        var monkoiTypeId = petDataController.PetData.DrarovioTypeId;
        if (FatIcon != null)
        {
            // The constant indices fill the same evolution argument of PetIconFace that
            // FormatItemStat derives from an item's stat.
            FatIcon.sprite = UiFriendUtils.PetIconFace(monkoiTypeId, 5);
        }
        if (DirtyIcon != null)
        {
            DirtyIcon.sprite = UiFriendUtils.PetIconFace(monkoiTypeId, 4);
        }
        if (BeautyIcon != null)
        {
            BeautyIcon.sprite = UiFriendUtils.PetIconFace(monkoiTypeId, 2);
        }
        if (PetAnimationHandler != null)
        {
            SetSkinPet(item);
        }

        if (item.QuantityIslevel())
        {
            FormatItemStat(item);
        }
        else
        {
            
            if (PanelCaracs)
            {
                PanelCaracs.SetActive(true);
            }
            if (PanelCaracsSkin)
            {
                PanelCaracsSkin.SetActive(false);
            }
            // Bonuses are read once here so that the treatment overrides below can replace them
            // before display.
            var bonusEnergy = item.BonusEnergy();
            var bonusHealth = item.BonusHealth();
            var bonusSatiety = item.BonusSatiety();
            var bonusHappiness = item.BonusHappiness();
            var bonusCalories = item.BonusCalories();

            // Treatment types override the computed values for display only. FullHeal sets energy,
            // health, satiety and happiness to 100, each other Full type sets just its own stat,
            // and WeightLoss shows calories as -100.
            if (item is TreatmentItemInfo treatmentItemInfo)
            {
                if (treatmentItemInfo.TreatmentType == TreatmentType.FullEnergy
                    || treatmentItemInfo.TreatmentType == TreatmentType.FullHeal)
                {
                    bonusEnergy = 100;
                }
    
                if (treatmentItemInfo.TreatmentType == TreatmentType.FullHealth
                    || treatmentItemInfo.TreatmentType == TreatmentType.FullHeal)
                {
                    bonusHealth = 100;
                }
    
                if (treatmentItemInfo.TreatmentType == TreatmentType.FullSaciety
                    || treatmentItemInfo.TreatmentType == TreatmentType.FullHeal)
                {
                    bonusSatiety = 100;
                }
    
                if (treatmentItemInfo.TreatmentType == TreatmentType.FullHappiness
                    || treatmentItemInfo.TreatmentType == TreatmentType.FullHeal)
                {
                    bonusHappiness = 100;
                }
    
                if (treatmentItemInfo.TreatmentType == TreatmentType.WeightLoss)
                {
                    bonusCalories = -100;
                }
            }

            if (CaracCalories != null)
            {
                FormatCharac(CaracCalories, bonusCalories);
            }

            if (CaracDirty != null)
            {
                // Dirtiness is negated before formatting, so a positive dirtiness bonus displays
                // red and a negative one green.
                FormatCharac(CaracDirty, -item.BonusDirtiness());
            }

            if (CaracBeauty != null)
            {
                FormatCharac(CaracBeauty, item.BonusBeauty());
            }

            if (CaracHappy != null)
            {
                FormatCharac(CaracHappy, bonusHappiness);
            }

            if (CaracSatiety != null)
            {
                FormatCharac(CaracSatiety, bonusSatiety);
            }

            if (CaracEnergy != null)
            {
                FormatCharac(CaracEnergy, bonusEnergy);
            }

            if (CaracHealth != null)
            {
                FormatCharac(CaracHealth, bonusHealth);
            }
        }
        
        if (MoneyTxt != null)
        {
            FormatMoney(MoneyTxt, item);
        }
    }

    private void FormatItemStat(ItemInfo item)
    {
        var qty = Inventory.Instance.GetItemQuantity(item.ItemId);
        // These panels are used unchecked, so any layout that can show level items must assign
        // them.
        PanelCaracs.SetActive(false);
        PanelCaracsSkin.SetActive(true);
        var petController = GameHandler.Instance.PetDataController;
        var monkoiId = petController.PetData.DrarovioTypeId;
        var evolutionType = (int)PetDataController.GetEvolutionTypeFromStat(item.ItemStatType);
        TendencyIcon.sprite = UiFriendUtils.PetIconFace(monkoiId, evolutionType);
        // Quantities 1 to 9 show both rows; for example, qty 3 shows level 3 then level 4 with
        // their bonuses. At 0 or below, only the next row is shown, and qty 0 becomes level 1. At
        // 10 or above, the current level itself goes into the next-level row, and the current row
        // and arrow are hidden.
        if (qty >= 10 || qty <= 0)
        {
            if (qty <= 0)
            {
                qty++;
            }
            NextLevelText.text = TranslationBase.Instance.GetTranslationFor("ItemLevel", qty.ToString());
            // Non-skin items use the decoration bonus table and skins use the skin table; the same
            // choice is repeated for each row.
            NextLevelStatText.text = "+" + (item.ItemType != ItemType.Skin ? PetDataController.GetDecorationItemStatBonusForLevelForDisplay(qty) : PetDataController.GetSkinItemStatBonusForLevelForDisplay(qty));
            CurrentLevelGo.SetActive(false);
            CaracArrow.gameObject.SetActive(false);
            return;
        }
        CurrentLevelGo.SetActive(true);
        CaracArrow.gameObject.SetActive(true);
        CurrentLevelText.text = TranslationBase.Instance.GetTranslationFor("ItemLevel", qty.ToString());
        CurrentLevelStatText.text = "+" + (item.ItemType != ItemType.Skin ? PetDataController.GetDecorationItemStatBonusForLevelForDisplay(qty) : PetDataController.GetSkinItemStatBonusForLevelForDisplay(qty));
            
        
        var qtyNext = qty + 1;
        NextLevelText.text = TranslationBase.Instance.GetTranslationFor("ItemLevel", qtyNext.ToString());
        NextLevelStatText.text = "+" +  (item.ItemType != ItemType.Skin ? PetDataController.GetDecorationItemStatBonusForLevelForDisplay(qtyNext) : PetDataController.GetSkinItemStatBonusForLevelForDisplay(qtyNext));
    }
    
    /// <summary>
    /// Skin items swap the static image for the animated pet wearing the skin; other types hide the
    /// pet and show the image.
    /// </summary>
    private void SetSkinPet(ItemInfo item)
    {
        var isSkin = item.ItemType == ItemType.Skin;
        PetAnimationHandler.gameObject.SetActive(isSkin);
        ItemImage.gameObject.SetActive(!isSkin);
        if (isSkin)
        {
            // The as cast relies on Skin-typed items being SkinItemInfo.
            PetAnimationHandler.SetSkin(item as SkinItemInfo);
        }
    }

    private void FormatCharac(Text field, int bonus)
    {
        // Zero shows a white "/", negatives keep their own minus sign in red, and positives get a
        // leading "+" in green. For example, 15 becomes "+15" and -100 stays "-100".
        field.text = 0 >= bonus 
            ? (0 > bonus ? bonus.ToString() : "/") 
            : "+" + bonus;
        field.color = 0 >= bonus 
            ? (0 > bonus ? Color.red : Color.white) 
            : Color.green;
    }

    private void FormatMoney(Text field, ItemInfo item)
    {
        var kamas = item as KamasPackItemInfo;
        var gems = item as GemsPackItemInfo;
        // A kamas pack is tested first and shows its amount followed by " K", a gems pack shows "
        // G", and any other item shows "0".
        field.text = kamas != null
            ? kamas.KamasQuantity + " K"
            : gems != null
                ? gems.GemsQuantity + " G"
                : "0";
    }
}
