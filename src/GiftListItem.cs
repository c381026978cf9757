/*
 * One gift-list row showing an item's icon, translated name and quantity. The quantity is stored
 * as a string passed through Xea.Of and read back through it before parsing.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftListItem : MonoBehaviour
{
    public Image ItemImage;
    public Text ItemText;
    public Text ItemQty;

    [HideInInspector]
    public ItemInfo Item;

    private string _qty;
    public int Qty
    {
        get
        {
            // A null or empty stored value reads as 0, so adding to a new row starts from zero.
            return !string.IsNullOrEmpty(_qty) ? int.Parse(Xea.Of(_qty)) : 0;
        }
        set
        {
            this._qty = Xea.Of(value.ToString());
        }
    }

    public void SetItem(ItemInfo item)
    {
        Item = item;
        ItemImage.sprite = Item.Icon;
        ItemText.text = Item.GetTranslatedName();
    }

    public void SetQuantity(int qty)
    {
        Qty = qty;
        ItemQty.text = string.Format("x {0}", Qty);
    }

    public void UpdateQuantity(int qty)
    {
        // Adds to the current total, so 2 followed by +3 shows "x 5".
        Qty += qty;
        ItemQty.text = string.Format("x {0}", Qty);
    }
}
