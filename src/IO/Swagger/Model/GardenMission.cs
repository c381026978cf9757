/*
 * Describes one garden mission: the account and pet it belongs to, when it started, an ads count,
 * and a type held as a string. The class only stores values. ToString and ToJson read the
 * properties in declaration order and produce a labelled text block and indented JSON.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Com.Pelnerix.Dofuspets.Swagger.Model {
  [DataContract]
  public class GardenMission {
    public GardenMission() {}
    [DataMember(Name="uid", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "uid")]
    public string Uid { get; set; }
    [DataMember(Name="account", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "account")]
    public string Account { get; set; }
    [DataMember(Name="pet", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "pet")]
    public string Pet { get; set; }
    /// <summary>
    /// StartDate is a string, so neither output path performs any date conversion or time-zone
    /// handling.
    /// </summary>
    [DataMember(Name="startDate", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "startDate")]
    public string StartDate { get; set; }
    [DataMember(Name="ads", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "ads")]
    public int? Ads { get; set; }
    /// <summary>
    /// Unlike Evolution.Type, which is an int?, this Type is a string and is written as a JSON
    /// string.
    /// </summary>
    [DataMember(Name="type", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "type")]
    public string Type { get; set; }
    /// <summary>
    /// Get the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()  {
      var sb = new StringBuilder();
      sb.Append("class GardenMission {\n");
      sb.Append("  Uid: ").Append(Uid).Append("\n");
      sb.Append("  Account: ").Append(Account).Append("\n");
      sb.Append("  Pet: ").Append(Pet).Append("\n");
      sb.Append("  StartDate: ").Append(StartDate).Append("\n");
      sb.Append("  Ads: ").Append(Ads).Append("\n");
      sb.Append("  Type: ").Append(Type).Append("\n");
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
