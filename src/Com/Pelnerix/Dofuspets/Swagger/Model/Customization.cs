/*
 * Slot numbers for a pet's look. Each is nullable, so a field missing from the payload stays null,
 * which is different from the -1 empty-slot value.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Com.Pelnerix.Dofuspets.Swagger.Model {
  /// <summary>
  /// Skins and background worn by a pet; -1 is an empty slot.
  /// </summary>
  [DataContract]
  public class Customization {
    /// <summary>
    /// Json.NET calls this parameterless constructor, then sets each property found in the payload.
    /// </summary>
    public Customization() {}
    [DataMember(Name="hat", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "hat")]
    public int? Hat { get; set; }
    [DataMember(Name="mask", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "mask")]
    public int? Mask { get; set; }
    [DataMember(Name="accessory", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "accessory")]
    public int? Accessory { get; set; }
    [DataMember(Name="background", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "background")]
    public int? Background { get; set; }
    [DataMember(Name="pooItemId", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "pooItemId")]
    public int? PooItemId { get; set; }
  }
}
