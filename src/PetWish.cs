using Newtonsoft.Json;

/// <summary>
/// Action lié à un souhait du tamagrow
/// </summary>
public class PetWish : DataEvent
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
    [JsonProperty("wish_realized")] public bool Realized;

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
    /// Realized defaults to false, so an unset payload reports the wish as not realized. Account
    /// and pet ids are captured at construction, so both singletons must exist then.
    /// </summary>
    public int EventId()
    {
        return (int)Event.PetWish;
    }
    #endregion
}
