using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Com.Pelnerix.Dofuspets.Swagger.Model {
  [DataContract]
  public class PetLike {
    public PetLike() {}
    /// <summary>
    /// Each null field is omitted from the JSON, so a fully empty instance serializes to "{}".
    /// </summary>
    [DataMember(Name="uid", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "uid")]
    public string Uid { get; set; }
    [DataMember(Name="accountFrom", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "accountFrom")]
    public string AccountFrom { get; set; }
    [DataMember(Name="petLiked", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "petLiked")]
    public string PetLiked { get; set; }
    /// <summary>
    /// The date is kept as text, so no parsing or time-zone conversion is done on it here.
    /// </summary>
    [DataMember(Name="date", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "date")]
    public string Date { get; set; }
    /// <summary>
    /// Get the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()  {
      var sb = new StringBuilder();
      sb.Append("class PetLike {\n");
      // Null fields print as the bare label with nothing after it.
      sb.Append("  Uid: ").Append(Uid).Append("\n");
      sb.Append("  AccountFrom: ").Append(AccountFrom).Append("\n");
      sb.Append("  PetLiked: ").Append(PetLiked).Append("\n");
      sb.Append("  Date: ").Append(Date).Append("\n");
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
