using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace IO.Swagger.Model {
  /// <summary>
  /// With [DataContract], only members carrying DataMember or JsonProperty are serialized, so a new
  /// property needs these attributes to be sent or read.
  /// </summary>
  [DataContract]
  public class Domination {
    public Domination() {}
    [DataMember(Name="uid", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "uid")]
    public string _Uid { get; set; }
    [DataMember(Name="accountOne", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "accountOne")]
    public string _AccountOne { get; set; }
    [DataMember(Name="accountTwo", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "accountTwo")]
    public string _AccountTwo { get; set; }
    [DataMember(Name="game", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "game")]
    public int? _Game { get; set; }
    [DataMember(Name="accountWin", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "accountWin")]
    public string _AccountWin { get; set; }
    /// <summary>
    /// Score is long?, so values beyond the int range survive a round trip.
    /// </summary>
    [DataMember(Name="score", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "score")]
    public long? _Score { get; set; }
    /// <summary>
    /// Get the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()  {
      var sb = new StringBuilder();
      sb.Append("class Domination {\n");
      // A null string or number appends nothing, so a missing field shows as the bare label, e.g.
      // "  Uid: ".
      sb.Append("  Uid: ").Append(_Uid).Append("\n");
      sb.Append("  AccountOne: ").Append(_AccountOne).Append("\n");
      sb.Append("  AccountTwo: ").Append(_AccountTwo).Append("\n");
      sb.Append("  Game: ").Append(_Game).Append("\n");
      sb.Append("  AccountWin: ").Append(_AccountWin).Append("\n");
      sb.Append("  Score: ").Append(_Score).Append("\n");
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
