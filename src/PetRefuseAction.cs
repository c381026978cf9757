using Newtonsoft.Json;

/// <summary>
/// Category, Orientation and Action are free strings with no checking here. The account and pet ids
/// are captured at construction, so both singletons must already exist.
/// </summary>
public class PetRefuseAction : DataEvent
{
    #region Serializable...
    /// <summary>
    /// Aucun
    /// </summary>
    [JsonProperty("category")] public string Category;

    /// <summary>
    /// Aucun
    /// </summary>
    [JsonProperty("article_id")] public int Item;

    /// <summary>
    /// Aucun
    /// </summary>
    [JsonProperty("orientation")] public string Orientation;

    /// <summary>
    /// Aucun
    /// </summary>
    [JsonProperty("action")] public string Action;

    /// <summary>
    /// Identifiant du joueur
    /// </summary>
    [JsonProperty("account_id")] public readonly long AccountId = PelnerixAccount.Instance.Id();

    /// <summary>
    /// Identifiant du tamagrow
    /// </summary>
    [JsonProperty("pet_id")] public readonly string PetId = GameHandler.Instance.PetDataController.Uid;
    #endregion

    #region DataEvent...
    public int EventId()
    {
        return (int)Event.PetRefuseAction;
    }
    #endregion
}
