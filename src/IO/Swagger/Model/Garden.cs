using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Com.Pelnerix.Dofuspets.Swagger.Model {
  /// <summary>
  /// Single-field record. With EmitDefaultValue=false, a null slots value makes ToJson return "{}",
  /// while 0 is still written as "slots": 0.
  /// </summary>
  [DataContract]
  public class Garden {
    public Garden() {}
    [DataMember(Name="slots", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "slots")]
    public int? Slots { get; set; }
    /// <summary>
    /// Get the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()  {
      var sb = new StringBuilder();
      sb.Append("class Garden {\n");
      sb.Append("  Slots: ").Append(Slots).Append("\n");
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
