/// <summary>
/// An owned item: its id and the quantity the inventory holds (for a level item, its level).
/// </summary>
public class Item
{
    public int ItemId;
    public int Quantity;

    /// <summary>
    /// Null when the catalogue has no item with this id.
    /// </summary>
    public static Item CreateItem(int itemId)
    {
        if (ItemManager.Instance == null || !ItemManager.Instance.ItemsInfos.ContainsKey(itemId))
            return null;
        return new Item { ItemId = itemId };
    }

    /// <summary>
    /// Throws KeyNotFoundException when the catalogue has no item with this id.
    /// </summary>
    public ItemInfo GetItemInfo()
    {
        return ItemManager.Instance.ItemsInfos[ItemId];
    }

    public override string ToString()
    {
        return ItemId + " x" + Quantity;
    }
}
