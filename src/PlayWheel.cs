using Newtonsoft.Json;

/// <summary>
/// Pour chaque rotation de roue tournée (on ne prend pas en compte le "Tenter ta chance")
/// </summary>
public class PlayWheel : DataEvent
{
    #region Serializable...
    /// <summary>
    /// 0 lorsque la roue était gratuite, id de la roue différent dans les autre cas
    /// </summary>
    [JsonProperty("wheel_id")] public string Wheel;

    /// <summary>
    /// Lorque le joueur gagne directement des kamas le montant gagné, de plus ne pas envoyer si Kamas ou Gems vaut 0
    /// </summary>
    [JsonProperty("kamas_quantity")] public int Kamas;

    /// <summary>
    /// Lorsque le joueur gagne directement des gems le montant gagné, si c'est 0 ne pas envoyer Gems sinon ne pas envoyer Kamas
    /// </summary>
    [JsonProperty("gems_quantity")] public int Gems;

    /// <summary>
    /// 0 si le joueur ne gagne pas d'item, id de l'item gagné quand le joueur gagne un item
    /// </summary>
    [JsonProperty("article_id")] public int Item;

    /// <summary>
    /// Identifiant du joueur
    /// </summary>
    [JsonProperty("account_id")] public readonly long AccountId = PelnerixAccount.Instance.Id();
    #endregion

    #region DataEvent...
    /// <summary>
    /// Kamas, Gems and Item default to 0 when not assigned. Wheel is a string, so the free-wheel
    /// value must be assigned as text. AccountId is captured at construction, so
    /// PelnerixAccount.Instance must exist then.
    /// </summary>
    public int EventId()
    {
        return (int)Event.PlayWheel;
    }
    #endregion
}
