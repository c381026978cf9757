/// <summary>
/// Four purchase states; Purchased is zero, so a default value reads as Purchased.
/// </summary>
public enum InAppPurchaseState
{
    Purchased,
    Failed,
    Deferred,
    Restored
}
