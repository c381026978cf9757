using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Com.Pelnerix.Dofuspets.Swagger.Model {
  [DataContract]
  public class PetVisit {
    public PetVisit() {}
    /// <summary>
    /// Likes is a long? and Like is a nested PetLike. Either may be null, and a null one is left
    /// out of the JSON.
    /// </summary>
    [DataMember(Name="likes", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "likes")]
    public long? Likes { get; set; }
    [DataMember(Name="like", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "like")]
    public PetLike Like { get; set; }
    /// <summary>
    /// Get the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()  {
      var sb = new StringBuilder();
      sb.Append("class PetVisit {\n");
      sb.Append("  Likes: ").Append(Likes).Append("\n");
      // A nested PetLike embeds its own multi-line ToString block.
      sb.Append("  Like: ").Append(Like).Append("\n");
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
