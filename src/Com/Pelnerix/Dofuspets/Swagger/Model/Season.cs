/*
 * One weekly contest season keyed by uid, with its year, week and Elo bounds; all are nullable, so
 * absent values read as null.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Com.Pelnerix.Dofuspets.Swagger.Model {
  /// <summary>
  /// A beauty-contest season (one week).
  /// </summary>
  [DataContract]
  public class Season {
    public Season() {}
    [DataMember(Name="uid", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "uid")]
    public string Uid { get; set; }
    [DataMember(Name="year", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "year")]
    public int? Year { get; set; }
    [DataMember(Name="week", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "week")]
    public int? Week { get; set; }
    /// <summary>
    /// Nothing in this class ties EloMin to EloMax, so a caller that relies on EloMin ≤ EloMax must
    /// check it itself.
    /// </summary>
    [DataMember(Name="eloMin", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "eloMin")]
    public int? EloMin { get; set; }
    [DataMember(Name="eloMax", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "eloMax")]
    public int? EloMax { get; set; }
  }
}
