/*
 * Fills the pack header with a pet image, the pack name, one description line per item the pack
 * grants, and the store price with its currency code.
 */
using System.Linq;
using Com.Pelnerix.Haapi.Swagger.Model;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class ShopArticlePackHeader : MonoBehaviour
{
    public Image Pet;
    public Text Title;
    public Text Desc;
    public Text Currency;
    public Text Price;

    public void InitWith(ShopArticle article, Product product, Sprite petSprite = null)
    {
        if (petSprite != null)
        {
            Pet.sprite = petSprite;
        }
        else
        {
            // Without a given sprite, the icon of the item in the first action of the first
            // reference is used; an id unknown to ItemManager leaves the previous sprite.
            int itemId = (int)article.References.First().ReferenceGameaction.Definition.Actions.First().ItemId.GetValueOrDefault();
            if (ItemManager.Instance.ItemsInfos.ContainsKey(itemId))
            {
                ItemInfo info = ItemManager.Instance.ItemsInfos[itemId];
                Pet.sprite = info.Icon;
            }

        }

        Title.text = article.Name;

		string contentText = string.Empty;
		article.References.ForEach(delegate(ShopReference r)
		{
			// Only actions of the item type are listed, and ids unknown to ItemManager are
			// skipped, so each line names a known item.
			r.ReferenceGameaction.Definition.Actions.Where((GameActionsActionsMeta a) => a.Type == "DofusPetsItem").ToList().ForEach(delegate(GameActionsActionsMeta a)
			{
				int itemId = (int)(a.ItemId ?? 0);
				if (!ItemManager.Instance.ItemsInfos.ContainsKey(itemId))
				{
					return;
				}
				ItemInfo itemInfo = ItemManager.Instance.ItemsInfos[itemId];
				long? quantity = a.Quantity;
				// Example: quantity 3 on a plain item gives " x3" and quantity 1 gives nothing,
				// while a level item always gets the translated level text built from its
				// quantity.
				string quantityStr = ((quantity.HasValue && quantity.GetValueOrDefault() > 1L) || itemInfo.QuantityIslevel()) ? (" " + ((!itemInfo.QuantityIslevel()) ? ("x" + quantity) : TranslationBase.Instance.GetTranslationFor("ItemLevel", quantity.ToString()))) : string.Empty;
				ItemType itemType = itemInfo.ItemType;
				// Gem and kamas packs append their amount in brackets, for example " (500)".
				string itemTypeStr = (itemType != ItemType.GemsPack) ? ((itemType != ItemType.KamasPack) ? string.Empty : (" (" + ((KamasPackItemInfo)itemInfo).KamasQuantity + ")")) : (" (" + ((GemsPackItemInfo)itemInfo).GemsQuantity + ")");
                // Level items also name their bonus type, so a line reads name, bonus, quantity,
                // then pack amount.
                string bonus = !itemInfo.QuantityIslevel() ? string.Empty : " (" + GetTypeNameFromBonus(itemInfo.ItemStatType) + ") ";
                contentText = contentText + itemInfo.GetTranslatedName() + bonus + quantityStr + itemTypeStr;
				contentText += "\n";
                
				return;
			});
			return;
		});
		Desc.text = contentText;

        Currency.text = product.metadata.isoCurrencyCode;
        // n2 gives two decimals with group separators in the current culture, for example 1234.5
        // becomes 1,234.50 in English.
        Price.text = $"{product.metadata.localizedPrice:n2}";
    }

    private string GetTypeNameFromBonus(ItemStatType itemItemStatType)
    {
        switch (itemItemStatType)
        {
            case ItemStatType.DirtinessBonus:
                return TranslationBase.Instance.GetTranslationFor("IDENTITY_DIRTY");
            case ItemStatType.MaliceBonus:
                return TranslationBase.Instance.GetTranslationFor("IDENTITY_BRAK");
            case ItemStatType.WeightBonus:
                return TranslationBase.Instance.GetTranslationFor("IDENTITY_FAT");
            case ItemStatType.KindnessBonus:
                return TranslationBase.Instance.GetTranslationFor("IDENTITY_BONTA");
            case ItemStatType.BeautyBonus:
                return TranslationBase.Instance.GetTranslationFor("IDENTITY_CHARMING");
            case ItemStatType.MeasuredBonus:
                return TranslationBase.Instance.GetTranslationFor("IDENTITY_NEUTRAL");
            default:
                // Any stat type without a bonus mapping shows the NONE translation.
                return TranslationBase.Instance.GetTranslationFor("NONE");
        }
    }
}
