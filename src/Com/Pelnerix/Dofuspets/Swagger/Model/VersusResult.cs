/*
 * The result of one versus for a given account, as a plain bag of serializable properties. It
 * holds the request reference, the three account strings, the game id, both scores and a
 * domination flag.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Com.Pelnerix.Dofuspets.Swagger.Model {
  /// <summary>
  /// The outcome of a versus, as seen by AccountFor.
  /// </summary>
  [DataContract]
  public class VersusResult {
    public VersusResult() {}
    [DataMember(Name="uid", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "uid")]
    public string Uid { get; set; }
    /// <summary>
    /// Held as a plain string; this class never loads or checks what it refers to.
    /// </summary>
    [DataMember(Name="request", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "request")]
    public string Request { get; set; }
    [DataMember(Name="accountFor", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "accountFor")]
    public string AccountFor { get; set; }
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
    /// One nullable long score per side; an absent score is null, not 0.
    /// </summary>
    [DataMember(Name="scoreFrom", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "scoreFrom")]
    public long? ScoreFrom { get; set; }
    [DataMember(Name="scoreTo", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "scoreTo")]
    public long? ScoreTo { get; set; }
    /// <summary>
    /// Nullable bool: null when the field is missing, which differs from false.
    /// </summary>
    [DataMember(Name="domination", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "domination")]
    public bool? Domination { get; set; }
  }
}
