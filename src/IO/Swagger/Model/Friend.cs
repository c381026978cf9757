using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Com.Pelnerix.Dofuspets.Swagger.Model {
  /// <summary>
  /// The JSON keys come from PropertyName alone. Changing the spelling of "pelnerix" there changes
  /// the key that is read and written.
  /// </summary>
  [DataContract]
  public class Friend {
    public Friend() {}
    [DataMember(Name="account", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "account")]
    public string Account { get; set; }
    /// <summary>
    /// long? holds 64-bit values. A null value is omitted from the JSON rather than written as
    /// null.
    /// </summary>
    [DataMember(Name="pelnerix", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "pelnerix")]
    public long? Pelnerix { get; set; }
    [DataMember(Name="nickName", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "nickName")]
    public string NickName { get; set; }
    /// <summary>
    /// Get the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()  {
      var sb = new StringBuilder();
      sb.Append("class Friend {\n");
      // Null fields print as an empty value after the label.
      sb.Append("  Account: ").Append(Account).Append("\n");
      sb.Append("  Pelnerix: ").Append(Pelnerix).Append("\n");
      sb.Append("  NickName: ").Append(NickName).Append("\n");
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
