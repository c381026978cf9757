using com.evlefen.LocalSave;

/// <summary>
/// Reads the inventory lines of the local saves.
/// </summary>
public static class InventoryUtils
{
    public static SerializedItem SerializedItem(PbLocalSave.Types.PbAccount.Types.Item item)
    {
        return new SerializedItem { ItemId = item.Id, Quantity = item.Quantity };
    }

    /// <summary>
    /// A line of the standalone inventory save that older versions wrote.
    /// </summary>
    public static SerializedItem SerializedItem(PbLocalSave.Types.DEPRECATED_PbInventory.Types.DEPRECATED_Item item)
    {
        return new SerializedItem { ItemId = item.DEPRECATEDId, Quantity = item.DEPRECATEDQuantity };
    }
}
