using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Com.Pelnerix.Haapi.Swagger.Model {
  /// <summary>
  /// Error reply carrying only a reason string. With EmitDefaultValue=false a null reason is
  /// omitted, so ToJson gives an empty object "{}".
  /// </summary>
  [DataContract]
  public class ErrorAccountLogin {
    /// <summary>
    /// Deserializers create instances through this parameterless constructor.
    /// </summary>
    public ErrorAccountLogin() {}
    [DataMember(Name="reason", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "reason")]
    public string Reason { get; set; }
    /// <summary>
    /// Get the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()  {
      var sb = new StringBuilder();
      sb.Append("class ErrorAccountLogin {\n");
      sb.Append("  Reason: ").Append(Reason).Append("\n");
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
