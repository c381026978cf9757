using Newtonsoft.Json;

/// <summary>
/// AccountTo holds either an account id or a pet id in the same long field. AccountId is captured
/// at construction, so PelnerixAccount.Instance must exist then.
/// </summary>
public class VersusStart : DataEvent
{
    #region Serializable...
    /// <summary>
    /// Identifiant de la requête
    /// </summary>
    [JsonProperty("versus_id")] public string Request;

    /// <summary>
    /// Identifiant du jeu dorofus
    /// </summary>
    [JsonProperty("mini_game_id")] public int Game;

    /// <summary>
    /// Identifiant de l'adversaire : c'est son AccountID, SAUF s'il n'a pas accepté le défi (ou qu'il ne peut pas), dans le cas où ce sera son petId
    /// </summary>
    [JsonProperty("external_account_id")] public long AccountTo;

    /// <summary>
    /// Identifiant du joueur
    /// </summary>
    [JsonProperty("account_id")] public readonly long AccountId = PelnerixAccount.Instance.Id();
    #endregion

    #region DataEvent...
    public int EventId()
    {
        return (int)Event.VersusStart;
    }
    #endregion
}
