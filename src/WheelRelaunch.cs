using Newtonsoft.Json;

/// <summary>
/// Pour chaque tentative de "Tenter ta chance" ou paiement pour accélérer le temps d'attente d'une roue
/// </summary>
public class WheelRelaunch : DataEvent
{
    #region Serializable...
    /// <summary>
    /// Lorsque l’action c’est “wait” mettre “no_wheel” sinon mettre l’identifiant de la roue
    /// </summary>
    [JsonProperty("wheel_id")] public string Wheel;

    /// <summary>
    /// Valeur possible [wait, play]
    /// </summary>
    [JsonProperty("action")] public string Action;

    /// <summary>
    /// Montant dépensé pour attendre -> ne pas envoyer si 0
    /// </summary>
    [JsonProperty("spend_gems_quantity")] public int Gems;

    /// <summary>
    /// Identifiant du joueur
    /// </summary>
    [JsonProperty("account_id")] public readonly long AccountId = PelnerixAccount.Instance.Id();
    #endregion

    #region DataEvent...
    /// <summary>
    /// Wheel is a string, so the "no_wheel" marker shares the field with real ids. Gems defaults to
    /// 0 when unassigned. AccountId is captured at construction.
    /// </summary>
    public int EventId()
    {
        return (int)Event.WheelRelaunch;
    }
    #endregion
}
