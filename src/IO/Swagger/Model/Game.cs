using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Com.Pelnerix.Dofuspets.Swagger.Model {
  [DataContract]
  public class Game {
    public Game() {}
    [DataMember(Name="level", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "level")]
    public int? Level { get; set; }
    [DataMember(Name="bestScore", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "bestScore")]
    public long? BestScore { get; set; }
    /// <summary>
    /// A null list is omitted and an empty list is written as []. Entries are int?, so a JSON null
    /// inside the array deserializes without error.
    /// </summary>
    [DataMember(Name="missions", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "missions")]
    public List<int?> Missions { get; set; }
    /// <summary>
    /// Get the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()  {
      var sb = new StringBuilder();
      sb.Append("class Game {\n");
      sb.Append("  Level: ").Append(Level).Append("\n");
      sb.Append("  BestScore: ").Append(BestScore).Append("\n");
      // Prints the List type name, not the mission values; ToJson shows them.
      sb.Append("  Missions: ").Append(Missions).Append("\n");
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
