/*
 * Holds the list of action entries that ShopReferenceGameaction.Definition points to, named
 * "actions" on the wire.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Com.Pelnerix.Haapi.Swagger.Model {
  /// <summary>
  /// What a game action gives.
  /// </summary>
  [DataContract]
  public class GameActionsDefinition {
    public GameActionsDefinition() {}
    /// <summary>
    /// A null list is omitted rather than written.
    /// </summary>
    [DataMember(Name="actions", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "actions")]
    public List<GameActionsActionsMeta> Actions { get; set; }
  }
}
