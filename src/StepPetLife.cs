using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

/// <summary>
/// Pour chaque changement de stade de vie (y compris la mort)
/// </summary>
public class StepPetLife : DataEvent
{
    #region Serializable...
    /// <summary>
    /// Quand le tamagrow est malade envoyer l’ID de la maladie, pour les autres cas ne pas envoyer
    /// </summary>
    [JsonProperty("pet_sickness_id")] public int Sick = GameHandler.Instance.PetDataController.GetSickStateId();

    /// <summary>
    /// Sa beauté actuelle
    /// </summary>
    [JsonProperty("pet_trend_lovely")] public readonly float SkinBeauty;

    /// <summary>
    /// Heure actuelle
    /// </summary>
    [JsonProperty("change_date")] public DateTime Time;

    /// <summary>
    /// Valeurs possibles [sick,evolve,dead]
    /// </summary>
    [JsonProperty("pet_status")] public string Status;

    /// <summary>
    /// Valeurs possibles [no hunger,overweight,malice,dirty,lovely,death day]
    /// </summary>
    [JsonProperty("pet_death_reason")] public string Death;

    /// <summary>
    /// Identifiant du joueur
    /// </summary>
    [JsonProperty("account_id")] public readonly long AccountId = PelnerixAccount.Instance.Id();

    /// <summary>
    /// Identifiant du tamagrow
    /// </summary>
    [JsonProperty("pet_id")] public readonly string PetId = GameHandler.Instance.PetDataController.Uid;

    /// <summary>
    /// Valeurs possibles : [child, teenager, adult, senior, ancestor]
    /// </summary>
    [JsonProperty("pet_age")] public readonly AgeType Age = GameHandler.Instance.PetDataController.CurrentLocalEvolution.AgeType;

    /// <summary>
    /// Valeurs possibles : [bonta, normal, brakmar]
    /// </summary>
    [JsonProperty("pet_orientation")]
    public readonly EvolutionType Evolution = GameHandler.Instance.PetDataController.CurrentLocalEvolution.EvolutionType;

    /// <summary>
    /// Sa méchanceté en total depuis sa naissance
    /// </summary>
    [JsonProperty("pet_cumulate_brakmar")] public readonly float Malice = GameHandler.Instance.PetDataController.Malice;

    /// <summary>
    /// Sa gentillesse en total depuis sa naissance
    /// </summary>
    [JsonProperty("pet_cumulate_bonta")] public readonly float Kindness = GameHandler.Instance.PetDataController.Kindness;

    /// <summary>
    /// Sa saleté en total depuis sa naissance
    /// </summary>
    [JsonProperty("pet_cumulate_dirty")]
    public readonly float DirtinessTendency = GameHandler.Instance.PetDataController.DirtinessTendency;

    /// <summary>
    /// Sa beauté en total depuis sa naissance
    /// </summary>
    [JsonProperty("pet_cumulate_lovely")] public readonly float Beauty = GameHandler.Instance.PetDataController.Beauty;

    /// <summary>
    /// Son poids total en total depuis sa naissance
    /// </summary>
    [JsonProperty("pet_cumulate_big")] public readonly float WeightTendency = GameHandler.Instance.PetDataController.WeightTendency;

    /// <summary>
    /// Sa saleté actuelle
    /// </summary>
    [JsonProperty("pet_trend_dirty")] public readonly float Dirtiness = GameHandler.Instance.PetDataController.Dirtiness;

    /// <summary>
    /// Son poids actuel
    /// </summary>
    [JsonProperty("pet_trend_big")] public readonly float Weight = GameHandler.Instance.PetDataController.Weight;
    #endregion

    #region Enum...
    /// <summary>
    /// Status is a string field, so a member has to be turned into text before assignment. ToString
    /// gives the capitalised name, e.g. "Sick".
    /// </summary>
    public enum PetStatus
    {
        Sick,
        Evolve,
        Dead,
    }

    /// <summary>
    /// Death is also a plain string field, so this enum does not restrict what is sent.
    /// </summary>
    public enum PetDeath
    {
        No,
    }
    #endregion

    #region DataEvents...
    /// <summary>
    /// Every readonly field above is read from GameHandler and PelnerixAccount when the event is
    /// constructed. Build it at the moment of the life-stage change, because values are not
    /// refreshed later. Time, Status and Death must be set by the caller.
    /// </summary>
    public int EventId()
    {
        // Cast of the matching Event member, so renumbering that enum changes the id sent.
        return (int)Event.StepPetLife;
    }
    #endregion
}
