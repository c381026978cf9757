using Newtonsoft.Json;

/// <summary>
/// Action non lié aux soins du tamagrow 
/// </summary>
public class PetSleeping : DataEvent
{
    #region Serializable...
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
    /// Only the two ids are sent. Both are captured at construction, so the singletons must already
    /// exist.
    /// </summary>
    public int EventId()
    {
        return (int)Event.PetSleeping;
    }
    #endregion
}
