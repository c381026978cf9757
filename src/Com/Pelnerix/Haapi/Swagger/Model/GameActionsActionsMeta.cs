/*
 * One thing a game action gives: a string type tag, plus an item id and a quantity as nullable
 * longs.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Com.Pelnerix.Haapi.Swagger.Model {
  /// <summary>
  /// One thing a game action gives.
  /// </summary>
  [DataContract]
  public class GameActionsActionsMeta {
    public GameActionsActionsMeta() {}
    [DataMember(Name="type", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "type")]
    public string Type { get; set; }
    [DataMember(Name="itemId", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "itemId")]
    public long? ItemId { get; set; }
    /// <summary>
    /// Null when absent, which differs from a quantity of 0.
    /// </summary>
    [DataMember(Name="quantity", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "quantity")]
    public long? Quantity { get; set; }
  }
}
