using Newtonsoft.Json;

/// <summary>
/// AccountId is read from PelnerixAccount.Instance at construction, so that singleton must already
/// exist then.
/// </summary>
public class OpenGift : DataEvent
{
    #region Serializable...
    /// <summary>
    /// 1 à 28 (ou autre si la prochaine récompense ce n'est pas un item mais une aile à 2 mois (comme 2019 par ex.) 
    /// </summary>
    [JsonProperty("day_number")] public int Day;

    /// <summary>
    /// Identifiant du joueur
    /// </summary>
    [JsonProperty("account_id")] public readonly long AccountId = PelnerixAccount.Instance.Id();
    #endregion
    
    #region DataEvent...
    public int EventId()
    {
        return (int) Event.OpenGift;
    }
    #endregion
}
