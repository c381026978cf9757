/*
 * Ties a game id to the GameActionsDefinition whose action list it carries; it is reached from
 * ShopArticle through ShopReference.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Com.Pelnerix.Haapi.Swagger.Model {
  /// <summary>
  /// The game action of a shop reference.
  /// </summary>
  [DataContract]
  public class ShopReferenceGameaction {
    public ShopReferenceGameaction() {}
    [DataMember(Name="gameId", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "gameId")]
    public long? GameId { get; set; }
    /// <summary>
    /// Null when the payload has no definition.
    /// </summary>
    [DataMember(Name="definition", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "definition")]
    public GameActionsDefinition Definition { get; set; }
  }
}
