/*
 * Fills a money-pack article view. The quantity label and icon come from the gem or kamas pack
 * data. The price area switches between a store-localized real price and an in-game price with its
 * currency icon.
 */
using static Pelnerix.Purchasing.PelnerixIapButton;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class ShopArticleMoney : BaseShopArticle
{
    public Image BorderColor;

    public Image ItemImage;

    public Text MoneyQtyText;
    public Image CurrencyImage;
    public Text CurrencyText;


    [Header("Real")]
    public GameObject RealCurrencyPanel;
    public GameObject FakeCurrencyPanel;
    public Text RealCurrencyLabel;

    private static readonly Color ColorBorderSelected = Color.white;
    private static readonly Color ColorBorderNone = new Color32(59, 26, 19, 255);
    public override void Init(ItemInfo info)
    {
        Item = info;
        
        var kamaPack = Item as KamasPackItemInfo;
        var gemPack = Item as GemsPackItemInfo;

        // Gem packs show for example "500 G", kamas packs "500 K", and any other item "0".
        MoneyQtyText.text = gemPack != null ? $"{gemPack.GemsQuantity} G" :
                            kamaPack != null ? $"{kamaPack.KamasQuantity} K" : "0";

        ItemImage.sprite = kamaPack != null ? kamaPack.ShopIcon :
                            gemPack != null ? gemPack.ShopIcon : Item.Icon;

        if (Item.IsRealCurrencyPrice())
        {
            // If the store is not initialized yet, neither price panel is toggled, so both keep
            // their prefab state and the real price label is not filled.
            if (PelnerixIapButtonStoreManager.Instance.IsInitialized())
            {
                var info2 = PelnerixIapButtonStoreManager.Instance.GetProduct(Item.StoreKey);
                var m = info2.metadata;
                    
                RealCurrencyLabel.text = $"{m.localizedPrice} {m.isoCurrencyCode}";
                
                FakeCurrencyPanel.SetActive(false);
                RealCurrencyPanel.SetActive(true);
            }
        }
        else
        {
            FakeCurrencyPanel.SetActive(true);
            RealCurrencyPanel.SetActive(false);
            CurrencyText.text = Item.Price.ToString();
            // IconKama and IconGem come from the static import of the purchase button type.
            CurrencyImage.sprite = Item.IsSoftPrice() ?
                IconKama : IconGem;
        }

        BorderColor.color = ColorBorderNone;
    }

    public override void Select(bool selected)
    {
        BorderColor.color = selected ?
            ColorBorderSelected : ColorBorderNone;
    }
}
