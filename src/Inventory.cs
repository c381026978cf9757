using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The items the player owns, by item id. Packs of kamas, gems or tokens are not kept: adding one
/// credits the account with its content. Saved with the account (User.ToLocal).
/// </summary>
public class Inventory
{
    public static readonly Inventory Instance = new Inventory();

    /// <summary>
    /// Raised with the item and its new quantity after every change of a quantity.
    /// </summary>
    public event Action<Item> OnQuantityChanged;

    private readonly Dictionary<int, int> _quantities = new Dictionary<int, int>();

    private Inventory()
    {
    }

    /// <summary>
    /// Replaces the whole content. Lines of the same item add up; empty lines are dropped.
    /// </summary>
    public void Initialize(List<SerializedItem> items)
    {
        _quantities.Clear();
        foreach (var item in items)
        {
            if (item.Quantity <= 0)
                continue;
            _quantities[item.ItemId] = GetItemQuantity(item.ItemId) + item.Quantity;
        }
    }

    public List<SerializedItem> ToSerializedItems()
    {
        return _quantities.Select(pair => new SerializedItem { ItemId = pair.Key, Quantity = pair.Value }).ToList();
    }

    public int GetItemQuantity(int itemId)
    {
        int quantity;
        return _quantities.TryGetValue(itemId, out quantity) ? quantity : 0;
    }

    public bool HasItem(int itemId)
    {
        return GetItemQuantity(itemId) > 0;
    }

    public Item GetItem(int itemId)
    {
        return new Item { ItemId = itemId, Quantity = GetItemQuantity(itemId) };
    }

    /// <summary>
    /// False for an item the catalogue does not know, or when the quantity would go over the item's
    /// MaxQuantity. A MaxQuantity of 0 or less means no limit.
    /// </summary>
    public bool CanAddItem(int itemId, int quantity)
    {
        var info = GetInfo(itemId);
        if (info == null)
            return false;
        if (info.MaxQuantity <= 0)
            return true;
        return GetItemQuantity(itemId) + quantity <= info.MaxQuantity;
    }

    /// <summary>
    /// A pack (kamas, gems, tokens) is opened at once: its content times quantity goes to the
    /// account and nothing is kept. Anything else is added to the owned quantity. A quantity of 0 or
    /// less does nothing.
    /// </summary>
    public void AddItem(int itemId, int quantity)
    {
        if (quantity <= 0)
            return;

        var info = GetInfo(itemId);
        if (info != null && info.AutoConsumeItem && Consume(info, quantity))
            return;

        _quantities[itemId] = GetItemQuantity(itemId) + quantity;
        RaiseQuantityChanged(itemId);
    }

    /// <summary>
    /// The quantity never goes below 0.
    /// </summary>
    public void RemoveItem(int itemId, int quantity)
    {
        if (quantity <= 0 || !_quantities.ContainsKey(itemId))
            return;

        var left = _quantities[itemId] - quantity;
        if (left > 0)
            _quantities[itemId] = left;
        else
            _quantities.Remove(itemId);
        RaiseQuantityChanged(itemId);
    }

    private static bool Consume(ItemInfo info, int quantity)
    {
        var kamas = info as KamasPackItemInfo;
        if (kamas != null)
        {
            User.Instance.Gold += kamas.KamasQuantity * quantity;
            return true;
        }

        var gems = info as GemsPackItemInfo;
        if (gems != null)
        {
            User.Instance.Gems += gems.GemsQuantity * quantity;
            return true;
        }

        var tokens = info as TokenPackItemInfo;
        if (tokens != null)
        {
            User.Instance.Tokens += tokens.TokenQuantity * quantity;
            return true;
        }

        return false;
    }

    private static ItemInfo GetInfo(int itemId)
    {
        ItemInfo info;
        if (ItemManager.Instance == null || !ItemManager.Instance.ItemsInfos.TryGetValue(itemId, out info))
            return null;
        return info;
    }

    private void RaiseQuantityChanged(int itemId)
    {
        if (OnQuantityChanged != null)
            OnQuantityChanged(GetItem(itemId));
    }
}
