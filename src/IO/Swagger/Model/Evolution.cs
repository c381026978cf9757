using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Com.Pelnerix.Dofuspets.Swagger.Model {
  [DataContract]
  public class Evolution {
    public Evolution() {}
    [DataMember(Name="age", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "age")]
    public int? Age { get; set; }
    [DataMember(Name="type", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "type")]
    public int? Type { get; set; }
    /// <summary>
    /// A null list is omitted from the JSON and an empty list is written as []. Null entries inside
    /// the list are still written as null, since EmitDefaultValue applies only to the property.
    /// </summary>
    [DataMember(Name="games", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "games")]
    public List<long?> Games { get; set; }
    /// <summary>
    /// Get the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()  {
      var sb = new StringBuilder();
      sb.Append("class Evolution {\n");
      sb.Append("  Age: ").Append(Age).Append("\n");
      sb.Append("  Type: ").Append(Type).Append("\n");
      // Appending a List prints its type name, not its elements.
      sb.Append("  Games: ").Append(Games).Append("\n");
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
