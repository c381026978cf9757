/*
 * A game action waiting for the account: its id, the game id, and a nested definition object
 * deserialized along with it.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Com.Pelnerix.Haapi.Swagger.Model {
  /// <summary>
  /// A game action waiting for the account.
  /// </summary>
  [DataContract]
  public class GameActionsAccountAvailable {
    public GameActionsAccountAvailable() {}
    [DataMember(Name="id", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "id")]
    public long? Id { get; set; }
    [DataMember(Name="gameId", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "gameId")]
    public long? GameId { get; set; }
    /// <summary>
    /// A nested object, so it is null when the payload omits it; check it before reading its
    /// members.
    /// </summary>
    [DataMember(Name="definition", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "definition")]
    public GameActionsDefinition Definition { get; set; }
  }
}
