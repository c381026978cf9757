using Newtonsoft.Json;

/// <summary>
/// Lorsque le duel est terminé
/// </summary>
public class VersusResultEvent : DataEvent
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
    /// Identifiant du gagnant, peut être également l’ID du tamagrow
    /// </summary>
    [JsonProperty("winner_account_id")] public long AccountWin;

    /// <summary>
    /// Identifiant du perdant, peut être également l’ID du tamagrow
    /// </summary>
    [JsonProperty("loser_account_id")] public long AccountLose;

    /// <summary>
    /// Score du gagnant
    /// </summary>
    [JsonProperty("winner_score")] public long ScoreWin;

    /// <summary>
    /// Score du perdant
    /// </summary>
    [JsonProperty("loser_score")] public long ScoreLose;

    /// <summary>
    /// Kamas du gagnant
    /// </summary>
    [JsonProperty("winner_kamas_quantity")] public long KamaWin;

    /// <summary>
    /// Kamas du perdant
    /// </summary>
    [JsonProperty("loser_kamas_quantity")] public long KamaLose;
    #endregion

    #region DataEvent...
    /// <summary>
    /// Nothing is filled automatically here and no current-player id is attached. Winner and loser
    /// ids, scores and kamas all come from the caller and default to 0.
    /// </summary>
    public int EventId()
    {
        return (int)Event.VersusResult;
    }
    #endregion
}
