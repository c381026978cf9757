/*
 * Records one refused desire as plain serializable properties: the bontarian flag, when it was
 * refused, and which desire type it was.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Com.Pelnerix.Dofuspets.Swagger.Model {
  /// <summary>
  /// A desire the pet refused.
  /// </summary>
  [DataContract]
  public class Refusal {
    public Refusal() {}
    /// <summary>
    /// Nullable bool, so a missing flag is null, not false.
    /// </summary>
    [DataMember(Name="bontarian", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "bontarian")]
    public bool? Bontarian { get; set; }
    [DataMember(Name="date", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "date")]
    public string Date { get; set; }
    [DataMember(Name="desireType", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "desireType")]
    public int? DesireType { get; set; }
  }
}
