using Newtonsoft.Json;

/// <summary>
/// Quand le tamaGrow visite un ami
/// </summary>
public class VisitFriend : DataEvent
{
    #region Serializable...
    /// <summary>
    /// Identifiant de l’ami, SAUF s'il n'a pas accepté le défi (ou qu'il ne peut pas), dans le cas où ce sera son petId
    /// </summary>
    [JsonProperty("external_account_id")] public long Friend;

    /// <summary>
    /// Identifiant du joueur
    /// </summary>
    [JsonProperty("account_id")] public readonly long AccountId = PelnerixAccount.Instance.Id();
    #endregion

    #region DataEvent...
    /// <summary>
    /// Friend may carry a pet id instead of an account id in the same field. AccountId is captured
    /// at construction.
    /// </summary>
    public int EventId()
    {
        return (int)Event.VisitFriend;
    }
    #endregion
}
