/*
 * A versus challenge from one account to another: the uid, both account strings, the game id, and
 * the score and gold amounts as nullable longs.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Com.Pelnerix.Dofuspets.Swagger.Model {
  /// <summary>
  /// A versus challenge sent by AccountFrom with its score.
  /// </summary>
  [DataContract]
  public class VersusRequest {
    public VersusRequest() {}
    [DataMember(Name="uid", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "uid")]
    public string Uid { get; set; }
    [DataMember(Name="accountFrom", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "accountFrom")]
    public string AccountFrom { get; set; }
    [DataMember(Name="accountTo", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "accountTo")]
    public string AccountTo { get; set; }
    [DataMember(Name="gameId", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "gameId")]
    public int? GameId { get; set; }
    /// <summary>
    /// Long rather than int, as is Gold; both stay null when missing from the payload, so a zero
    /// score and an absent one are told apart.
    /// </summary>
    [DataMember(Name="score", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "score")]
    public long? Score { get; set; }
    [DataMember(Name="gold", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "gold")]
    public long? Gold { get; set; }
  }
}
