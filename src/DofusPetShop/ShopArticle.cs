/*
 * Displays one shop entry: its icon, its price with a currency icon, and a background colored by
 * currency type. For items whose quantity is a level, it shows the pet's tendency face and a level
 * label; otherwise it shows the owned count when that count is above zero. While enabled, it
 * listens for inventory changes and redraws itself when its own item's quantity changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DofusPetShop
{
    public class ShopArticle : BaseShopArticle
    {
        public Image BorderColor, BackgroundColor, ItemImage, ImgQty;
        public Text TxtQty;
        public Image CurrencyImage;
        public Text CurrencyText;
        public GameObject TendencyParent;
        public Image TendencyIcon, TendencyBg;
        public Text LevelText;
        
        static readonly Color ColorSelected = new Color32(77, 194, 220, 255);
        static readonly Color ColorKama = new Color32(136, 170, 37, 255);
        static readonly Color ColorGem = new Color32(230, 177, 42, 255);

        static readonly Color ColorBorderSelected = Color.white;
        static readonly Color ColorBorderNone = new Color32(59, 26, 19, 255);

        public override void Init(ItemInfo info)
        {
            Item = info;
            ItemImage.sprite = Item.Icon;
            CurrencyText.text = Item.Price.ToString();
            CurrencyImage.sprite = Item.IsSoftPrice() ? IconKama : IconGem;

            BorderColor.color = ColorBorderNone;
            BackgroundColor.color = Item.IsSoftPrice() ? ColorKama : ColorGem;
            
            // When QuantityIslevel is true, the owned quantity is shown as the level; for example,
            // a quantity of 4 is passed to the ItemLevel translation.
            var qty = Inventory.Instance.GetItemQuantity(info.ItemId);
            var isStat = info.QuantityIslevel();
            TendencyParent.SetActive(isStat);
            if (isStat)
            {
                var petData = GameHandler.Instance.PetDataController;
                var drarovioTypeId = petData.PetData.DrarovioTypeId;
                // The item's stat type is converted to an evolution type, and its integer value
                // picks both the face icon for the pet's type id and the tendency background
                // color.
                var typeStat = (int)PetDataController.GetEvolutionTypeFromStat(info.ItemStatType);
                TendencyIcon.sprite = UiFriendUtils.PetIconFace(drarovioTypeId, typeStat);
                TendencyBg.color = UiFriendUtils.EvolutionColor(typeStat);
                LevelText.text = TranslationBase.Instance.GetTranslationFor("ItemLevel", qty.ToString());
                ImgQty.gameObject.SetActive(false);
            }
            else
            {
                ImgQty.gameObject.SetActive(qty > 0);
                TxtQty.text = qty.ToString();
            }
        }

        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable come as a pair, so a disabled article
        /// gets no redraws and the inventory keeps no handler for it.
        /// </summary>
        private void OnEnable()
        {
            Inventory.Instance.OnQuantityChanged += QuantityChanged;
        }

        private void OnDisable()
        {
            Inventory.Instance.OnQuantityChanged -= QuantityChanged;
        }

        private void QuantityChanged(Item item)
        {
            if (item.ItemId != Item.ItemId)
                return;
            
            // Redrawing from a fresh ItemInfo also resets the border to unselected and the
            // background to the currency color, so any selection highlight is cleared.
            Init(item.GetItemInfo());
        }

        public override void Select(bool selected)
        {
            BorderColor.color = selected ? ColorBorderSelected : ColorBorderNone;
            BackgroundColor.color = selected ? ColorSelected : (Item.IsSoftPrice() ? ColorKama : ColorGem);
        }
    }
}
