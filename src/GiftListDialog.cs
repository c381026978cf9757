/*
 * Shows a list of gifted items and, when back input is handled, credits them to the inventory.
 * Adding the same item id more than once merges the amounts into one row. Retrieving adds every
 * row's quantity to the inventory, saves the account, invokes OnGiftRetrieved if set, and destroys
 * the dialog.
 */
using System;
using System.Collections.Generic;
using RestSharp.Authenticators.OAuth.Extensions;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Canvas))]
public class GiftListDialog : MonoBehaviour
{
    public GiftListItem ItemPrefab;
    public GameObject ListContent;
    public Button RetrieveButton;

    [HideInInspector]
    public Action OnGiftRetrieved;

    /// <summary>
    /// Keyed by ItemId, so each item has at most one row.
    /// </summary>
    private readonly Dictionary<int, GiftListItem> _items = new Dictionary<int, GiftListItem>();

    private void Awake()
    {
        // The button does not call RetrieveGift directly; it goes through the global input
        // manager's PlayBack.
        GlobalInputManager.Instance.OnBack(RetrieveGift);
        RetrieveButton.onClick.AddListener(() =>
        {
            GlobalInputManager.Instance.PlayBack();
        });
    }

    /// <summary>
    /// For example, AddItem(sword, 2) then AddItem(sword, 3) leaves one row reading "x 5".
    /// </summary>
    public void AddItem(ItemInfo item, int qty)
    {
        if (!_items.ContainsKey(item.ItemId))
        {
            CreateItem(item, qty);
        }
        else
        {
            UpdateItem(item, qty);
        }
    }

    private void CreateItem(ItemInfo item, int qty)
    {
        if (_items.ContainsKey(item.ItemId))
        {
            return;
        }

        var giftItem = Instantiate(ItemPrefab, ListContent.transform, false);
        _items[item.ItemId] = giftItem;
        giftItem.SetItem(item);
        giftItem.SetQuantity(qty);
    }

    private void UpdateItem(ItemInfo item, int qty)
    {
        if (!_items.ContainsKey(item.ItemId))
        {
            return;
        }

        _items[item.ItemId].UpdateQuantity(qty);
    }

    private void RetrieveGift()
    {
        // Each item is credited once, with its merged total.
        _items.ForEach(i =>
        {
            var itemInfo = i.Value.Item;
            var qty = i.Value.Qty;

            Inventory.Instance.AddItem(itemInfo.ItemId, qty);
        });
        // Saves only after every quantity has been added.
        SaveManager.Instance.SaveAccount();

        if (OnGiftRetrieved != null)
        {
            OnGiftRetrieved();
        }
        Destroy(gameObject);
    }
}
