/*
 * Groups a pet's gauges: a list of integer states, a list of Poo entries, and twelve float?
 * readings such as life, satiety, joy, energy, weight and dirtiness along with their tendencies.
 * No reading is computed, bounded or clamped here. Values are held as received and written back by
 * ToJson, which drops a null reading but keeps 0.0. ToString prints the lists as type names and
 * the floats in the current culture's number format.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Com.Pelnerix.Dofuspets.Swagger.Model {
  [DataContract]
  public class Meters {
    public Meters() {}
    [DataMember(Name="states", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "states")]
    public List<int?> States { get; set; }
    [DataMember(Name="poos", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "poos")]
    public List<Poo> Poos { get; set; }
    /// <summary>
    /// float? keeps about seven significant digits, so a JSON value of 0.123456789 reads back as
    /// roughly 0.1234568.
    /// </summary>
    [DataMember(Name="life", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "life")]
    public float? Life { get; set; }
    [DataMember(Name="satiety", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "satiety")]
    public float? Satiety { get; set; }
    [DataMember(Name="joy", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "joy")]
    public float? Joy { get; set; }
    [DataMember(Name="energy", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "energy")]
    public float? Energy { get; set; }
    [DataMember(Name="weight", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "weight")]
    public float? Weight { get; set; }
    /// <summary>
    /// WeightTendency and DirtinessTendency are independent fields. Nothing here links them to
    /// Weight or Dirtiness, so setting one leaves the other unchanged.
    /// </summary>
    [DataMember(Name="weightTendency", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "weightTendency")]
    public float? WeightTendency { get; set; }
    [DataMember(Name="dirtiness", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "dirtiness")]
    public float? Dirtiness { get; set; }
    [DataMember(Name="dirtinessTendency", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "dirtinessTendency")]
    public float? DirtinessTendency { get; set; }
    [DataMember(Name="kindness", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "kindness")]
    public float? Kindness { get; set; }
    [DataMember(Name="malice", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "malice")]
    public float? Malice { get; set; }
    [DataMember(Name="beauty", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "beauty")]
    public float? Beauty { get; set; }
    /// <summary>
    /// Evolution here is a float? reading and has no type relation to the Evolution class used by
    /// Drarovio and GardenPet.
    /// </summary>
    [DataMember(Name="evolution", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "evolution")]
    public float? Evolution { get; set; }
    /// <summary>
    /// Get the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()  {
      var sb = new StringBuilder();
      sb.Append("class Meters {\n");
      sb.Append("  States: ").Append(States).Append("\n");
      sb.Append("  Poos: ").Append(Poos).Append("\n");
      // Append formats a float with the current culture, so 0.5 can print as 0,5 in this text,
      // while ToJson writes 0.5.
      sb.Append("  Life: ").Append(Life).Append("\n");
      sb.Append("  Satiety: ").Append(Satiety).Append("\n");
      sb.Append("  Joy: ").Append(Joy).Append("\n");
      sb.Append("  Energy: ").Append(Energy).Append("\n");
      sb.Append("  Weight: ").Append(Weight).Append("\n");
      sb.Append("  WeightTendency: ").Append(WeightTendency).Append("\n");
      sb.Append("  Dirtiness: ").Append(Dirtiness).Append("\n");
      sb.Append("  DirtinessTendency: ").Append(DirtinessTendency).Append("\n");
      sb.Append("  Kindness: ").Append(Kindness).Append("\n");
      sb.Append("  Malice: ").Append(Malice).Append("\n");
      sb.Append("  Beauty: ").Append(Beauty).Append("\n");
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
