using Newtonsoft.Json;

/// <summary>
/// Action lié à l'habillage du tamagrow
/// </summary>
public class PetUndress : DataEvent
{
    #region Serializable...
    /// <summary>
    /// Lorsqu’il n’y a pas d’item ou le retrait d’un item la valeur est à 0
    /// </summary>
    [JsonProperty("article_id")] public int ItemId;

    /// <summary>
    /// Identifiant du joueur
    /// </summary>
    [JsonProperty("account_id")] public readonly long AccountId = PelnerixAccount.Instance.Id();

    /// <summary>
    /// Identifiant du tamagrow
    /// </summary>
    [JsonProperty("pet_id")] public readonly string PetId = GameHandler.Instance.PetDataController.Uid;
    #endregion

    #region DataEvents...
    /// <summary>
    /// ItemId defaults to 0 when unassigned. AccountId and PetId are captured at construction, so
    /// both singletons must exist then.
    /// </summary>
    public int EventId()
    {
        return (int)Event.PetUndress;
    }
    #endregion
}
