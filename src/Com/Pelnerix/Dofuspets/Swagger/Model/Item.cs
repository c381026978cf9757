/*
 * A single inventory entry pairing an item id with a quantity; both are nullable, so missing
 * values read as null rather than 0.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Com.Pelnerix.Dofuspets.Swagger.Model {
  /// <summary>
  /// One inventory line of an account.
  /// </summary>
  [DataContract]
  public class Item {
    public Item() {}
    [DataMember(Name="id", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "id")]
    public int? Id { get; set; }
    [DataMember(Name="quantity", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "quantity")]
    public int? Quantity { get; set; }
  }
}
