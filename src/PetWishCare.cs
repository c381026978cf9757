using Newtonsoft.Json;

/// <summary>
/// Action lié aux souhaits du tamagrow
/// </summary>
public class PetWishCare : DataEvent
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
    /// <summary>
    /// Category, Orientation and Action are free strings with no checking here. Account and pet ids
    /// are captured at construction, so both singletons must exist then.
    /// </summary>
    public int EventId()
    {
        return (int)Event.PetWishCare;
    }
    #endregion
}
