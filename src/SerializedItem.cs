using System;

/// <summary>
/// An inventory line as the saves hold it: an item id and how many are owned.
/// </summary>
[Serializable]
public class SerializedItem
{
    public int ItemId;
    public int Quantity;
}
