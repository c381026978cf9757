/*
 * Shows the currently selected shop article: its icon and price, with a kama or gem sprite. It
 * then shows either an owned-quantity badge or, for level-type items, a level readout with the pet
 * face and colour for the item's evolution type. While enabled it listens for inventory quantity
 * changes and re-runs Init for the same item, so the panel follows purchases.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShopArticleSelected : BaseShopArticleSelected
{
    public Image ItemImage;
    public Image ImgQty;
    public Text TxtQty;

    //level
    public GameObject TendencyParent;
    public Image TendencyIcon;
    public Image TendencyBg;
    public Text LevelText;

    //gem or kama
    public Image CurrencyImage;
    public Text CurrencyText;

    public override void Init(ItemInfo info)
    {
        Item = info;
        
        ItemImage.sprite = Item.Icon;
        var qty = Inventory.Instance.GetItemQuantity(info.ItemId);
        CurrencyText.text = Item.Price.ToString();
        CurrencyImage.sprite = Item.IsSoftPrice() ? CommonResources.Instance.KamaSprite : CommonResources.Instance.GemSprite;
        // For level-type items the inventory quantity is read as the item's level, so the quantity
        // badge is hidden and the count goes into LevelText.
        var isLevel = info.QuantityIslevel();
        TendencyParent.SetActive(isLevel);
        if (isLevel)
        {
            var petController = GameHandler.Instance.PetDataController;
            var monkoiId = petController.PetData.DrarovioTypeId;
            var evolutionType = (int)PetDataController.GetEvolutionTypeFromStat(info.ItemStatType);
            TendencyIcon.sprite = UiFriendUtils.PetIconFace(monkoiId, evolutionType);
            TendencyBg.color = UiFriendUtils.EvolutionColor(evolutionType);
            LevelText.text = TranslationBase.Instance.GetTranslationFor("ItemLevel", qty.ToString());
            ImgQty.gameObject.SetActive(false);
        }
        else
        {
            // The badge appears only when at least one is owned; a quantity of zero hides it but
            // still writes "0" to the text.
            ImgQty.gameObject.SetActive(qty > 0);
            TxtQty.text = qty.ToString();
        }
    }

    private void OnEnable()
    {
        // Each subscription here is paired with the unsubscribe in OnDisable, so a disabled panel
        // stops reacting to inventory changes.
        Inventory.Instance.OnQuantityChanged += QuantityChanged;
        transform.DOPunchScale(Vector3.one * 0.1f, 0.3f, 10);
    }

    private void OnDisable()
    {
        Inventory.Instance.OnQuantityChanged -= QuantityChanged;
    }

    private void QuantityChanged(Item item)
    {
        // Changes to other items are ignored; a match rebuilds the whole display from fresh item
        // info.
        if (item.ItemId != Item.ItemId)
        {
            return;
        }
        Init(item.GetItemInfo());
    }
}
