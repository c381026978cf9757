using Newtonsoft.Json;

/// <summary>
/// Déclanchement de l'intro/tutorial
/// </summary>
public class TutoStart : DataEvent
{
    #region Serializable...
    /// <summary>
    /// Identifiant du joueur
    /// </summary>
    [JsonProperty("account_id")] public readonly long AccountId = PelnerixAccount.Instance.Id();
    #endregion

    #region DataEvent...
    /// <summary>
    /// AccountId is captured at construction, so PelnerixAccount.Instance must exist then.
    /// </summary>
    public int EventId()
    {
        return (int)Event.TutoStart;
    }
    #endregion
}
