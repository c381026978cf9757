/*
 * Represents a pet placed in a garden. It pairs a uid, the owning account and a date string with
 * the same Creation, Customization and Evolution objects a Drarovio carries, but it has no Meters,
 * Decoration, or like and gift counters. ToJson nests the three child objects under their keys,
 * and ToString splices in each child's own text block.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Com.Pelnerix.Dofuspets.Swagger.Model {
  [DataContract]
  public class GardenPet {
    public GardenPet() {}
    [DataMember(Name="uid", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "uid")]
    public string Uid { get; set; }
    [DataMember(Name="account", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "account")]
    public string Account { get; set; }
    /// <summary>
    /// A null value drops its key from the JSON. If Creation is null, its whole key is omitted
    /// rather than written as null.
    /// </summary>
    [DataMember(Name="date", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "date")]
    public string Date { get; set; }
    [DataMember(Name="creation", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "creation")]
    public Creation Creation { get; set; }
    [DataMember(Name="customization", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "customization")]
    public Customization Customization { get; set; }
    [DataMember(Name="evolution", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "evolution")]
    public Evolution Evolution { get; set; }
    /// <summary>
    /// Get the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()  {
      var sb = new StringBuilder();
      sb.Append("class GardenPet {\n");
      sb.Append("  Uid: ").Append(Uid).Append("\n");
      sb.Append("  Account: ").Append(Account).Append("\n");
      sb.Append("  Date: ").Append(Date).Append("\n");
      sb.Append("  Creation: ").Append(Creation).Append("\n");
      sb.Append("  Customization: ").Append(Customization).Append("\n");
      // Evolution.Games is a List, so in this text it appears as a type name, while ToJson lists
      // the values.
      sb.Append("  Evolution: ").Append(Evolution).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
    }
  
  /// <summary>
  /// Get the JSON string presentation of the object
  /// </summary>
  /// <returns>JSON string presentation of the object</returns>
    public string ToJson() {
      return JsonConvert.SerializeObject(this, Formatting.Indented);
    }
  }
}
