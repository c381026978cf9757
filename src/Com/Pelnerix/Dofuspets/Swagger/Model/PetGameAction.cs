/*
 * Data for one credited game action: a long Id plus nullable game, breed and type numbers, with no
 * logic.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Com.Pelnerix.Dofuspets.Swagger.Model {
  /// <summary>
  /// A game action credited to the account, to be consumed by id.
  /// </summary>
  [DataContract]
  public class PetGameAction {
    public PetGameAction() {}
    /// <summary>
    /// Long rather than int, unlike the other three fields; a missing id deserializes to null, so
    /// check HasValue before sending it back.
    /// </summary>
    [DataMember(Name="id", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "id")]
    public long? Id { get; set; }
    [DataMember(Name="game", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "game")]
    public int? Game { get; set; }
    [DataMember(Name="breed", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "breed")]
    public int? Breed { get; set; }
    [DataMember(Name="type", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "type")]
    public int? Type { get; set; }
  }
}
