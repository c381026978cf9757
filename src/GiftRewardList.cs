/*
 * Builds the row of reward icons for a selected gift. SetReward destroys the list parent's
 * children, then adds one icon for each item id it can resolve and one more when the gift carries
 * tokens. The title of the gift last shown is kept so that selecting a gift with the same title
 * again, compared case-insensitively, leaves the existing icons in place.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftRewardList : MonoBehaviour
{
    public GiftRewardIcon RewardIconPrefab;
    public GameObject ListParent;

    [Header("Sprites")] public Sprite GemSprite;
    public Sprite KamaSprite;
    public Sprite TokenSprite;
    
    
    /// <summary>
    /// Set only when the gift has an item list, so a gift with tokens alone leaves it null and is
    /// rebuilt on every selection.
    /// </summary>
    private string _curentGiftTile;

    public void SetReward(Gift giftPanelGift)
    {
        if (IsCurentSelected(giftPanelGift))
        {
            return;
        }

        foreach (Transform child in ListParent.transform)
        {
            Destroy(child.gameObject);
        }

        _curentGiftTile = null;

        if (giftPanelGift == null)
        {
            return;
        }

        if (giftPanelGift.ItemsID != null)
        {
            _curentGiftTile = giftPanelGift.Title;
            // ItemCount is read at the same index as ItemsID, so it needs at least as many
            // entries.
            for (var i = 0; i < giftPanelGift.ItemsID.Count; i++)
            {
                var item = Item.CreateItem(giftPanelGift.ItemsID[i]);

                if (item == null)
                {
                    Debug.LogError("[Daily Gift] Unknown item id = " + giftPanelGift.ItemsID[i]);
                    // An id with no matching item gets no icon, but ItemCount keeps its index, so
                    // the remaining items still line up with their counts.
                    continue;
                }

                var gri = Instantiate<GiftRewardIcon>(RewardIconPrefab, ListParent.transform, false);
                gri.gameObject.SetActive(true);
  
                gri.Icon.sprite = item.GetItemInfo().Icon;

                var info = item.GetItemInfo();
                // Gem and kama packs show their pack quantity with a ribbon, e.g. a gem pack with
                // GemsQuantity 50 shows "50". Other items show their translated name.
                if (info.ItemType == ItemType.GemsPack)
                {
                    gri.Ribbon.SetActive(true);
                    gri.Title.text = (info as GemsPackItemInfo).GemsQuantity.ToString();
                }
                else if (info.ItemType == ItemType.KamasPack)
                {
                    gri.Ribbon.SetActive(true);
                    gri.Title.text = (info as KamasPackItemInfo).KamasQuantity.ToString();
                }
                else
                {
                    gri.Ribbon.SetActive(false);
                    gri.Title.text = item.GetItemInfo().GetTranslatedName();
                }

                // The badge shows only above 1: a count of 3 shows "3", while a count of 1 hides
                // it even though the label is still written.
                gri.QuantityRoot.SetActive(giftPanelGift.ItemCount[i] > 1);
                gri.QuantityLabel.text = giftPanelGift.ItemCount[i].ToString();
            }
        }

        // The token icon is added after the item icons, even when ItemsID is null.
        if (giftPanelGift.Token > 0)
        {
            var gri = Instantiate<GiftRewardIcon>(RewardIconPrefab, ListParent.transform, false);
            gri.gameObject.SetActive(true);
            gri.Title.text = TranslationBase.Instance.GetTranslationFor("TOKEN", giftPanelGift.Token.ToString());
            gri.Icon.sprite = TokenSprite;
        }
    }

    public bool IsCurentSelected(Gift gift)
    {
        if (gift == null)
        {
            return false;
        }
        // A gift whose Title is null matches while no title is recorded, because string.Compare
        // treats two nulls as equal.
        return string.Compare(gift.Title, _curentGiftTile, System.StringComparison.InvariantCultureIgnoreCase) == 0;
    }

}
