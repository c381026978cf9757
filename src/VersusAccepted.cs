using Newtonsoft.Json;

/// <summary>
/// Lorsque le défit a été accepté
/// </summary>
public class VersusAccepted : DataEvent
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
    /// Identifiant du joueur
    /// </summary>
    [JsonProperty("account_id")] public readonly long AccountId = PelnerixAccount.Instance.Id();
    #endregion

    #region DataEvent...
    /// <summary>
    /// Request and Game must be set by the caller. Only AccountId is filled automatically, at
    /// construction, from PelnerixAccount.Instance.
    /// </summary>
    public int EventId()
    {
        return (int)Event.VersusAccepted;
    }
    #endregion
}
