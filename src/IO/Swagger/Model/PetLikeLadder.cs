using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Com.Pelnerix.Dofuspets.Swagger.Model {
  [DataContract]
  public class PetLikeLadder {
    public PetLikeLadder() {}
    /// <summary>
    /// Each entry is a full Drarovio record, so ToJson nests every pet's object. A null list is
    /// omitted and an empty one is written as [].
    /// </summary>
    [DataMember(Name="pets", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "pets")]
    public List<Drarovio> Pets { get; set; }
    /// <summary>
    /// Get the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()  {
      var sb = new StringBuilder();
      sb.Append("class PetLikeLadder {\n");
      // Prints the List type name only.
      sb.Append("  Pets: ").Append(Pets).Append("\n");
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
