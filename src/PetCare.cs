using Newtonsoft.Json;

/// <summary>
/// Action lié aux soins du tamagrow
/// </summary>
public class PetCare : DataEvent
{
    #region Serializable...
    /// <summary>
    /// Lorsqu’il n’y a pas d’item la valeur est à 0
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
    /// AccountId and PetId are captured when the event is constructed. Both singletons must exist
    /// then, and later changes are not reflected.
    /// </summary>
    public int EventId()
    {
        return (int)Event.PetCare;
    }
    #endregion
}
