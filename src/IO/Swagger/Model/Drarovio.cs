/*
 * Aggregates one pet's saved state: identifiers and a saveDate string, nested Creation, Evolution,
 * Customization, Decoration and Meters objects, counters for likes and gifts, and a list of
 * Refusal entries. ToJson serializes the whole graph in one pass and nests each child object under
 * its key. The same record is used for each entry of PetLikeLadder.Pets. ToString instead calls
 * each child's own ToString and splices the nested blocks in after their labels.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Com.Pelnerix.Dofuspets.Swagger.Model {
  [DataContract]
  public class Drarovio {
    public Drarovio() {}
    [DataMember(Name="uid", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "uid")]
    public string Uid { get; set; }
    [DataMember(Name="account", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "account")]
    public string Account { get; set; }
    /// <summary>
    /// SaveDate is kept as text and is not parsed here, so whatever format arrives is written back
    /// unchanged.
    /// </summary>
    [DataMember(Name="saveDate", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "saveDate")]
    public string SaveDate { get; set; }
    [DataMember(Name="creation", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "creation")]
    public Creation Creation { get; set; }
    [DataMember(Name="evolution", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "evolution")]
    public Evolution Evolution { get; set; }
    [DataMember(Name="customization", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "customization")]
    public Customization Customization { get; set; }
    [DataMember(Name="decoration", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "decoration")]
    public Decoration Decoration { get; set; }
    [DataMember(Name="meters", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "meters")]
    public Meters Meters { get; set; }
    [DataMember(Name="likes", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "likes")]
    public long? Likes { get; set; }
    [DataMember(Name="gift", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "gift")]
    public string Gift { get; set; }
    [DataMember(Name="consecutivGift", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "consecutivGift")]
    public int? ConsecutivGift { get; set; }
    /// <summary>
    /// A null Refusals list is omitted from the JSON, and an empty list is written as [].
    /// </summary>
    [DataMember(Name="refusals", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "refusals")]
    public List<Refusal> Refusals { get; set; }
    /// <summary>
    /// Get the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()  {
      var sb = new StringBuilder();
      sb.Append("class Drarovio {\n");
      sb.Append("  Uid: ").Append(Uid).Append("\n");
      sb.Append("  Account: ").Append(Account).Append("\n");
      sb.Append("  SaveDate: ").Append(SaveDate).Append("\n");
      // Appending a child object inserts its whole multi-line block, for example "class Creation
      // {" through "}", directly after the label.
      sb.Append("  Creation: ").Append(Creation).Append("\n");
      sb.Append("  Evolution: ").Append(Evolution).Append("\n");
      sb.Append("  Customization: ").Append(Customization).Append("\n");
      sb.Append("  Decoration: ").Append(Decoration).Append("\n");
      sb.Append("  Meters: ").Append(Meters).Append("\n");
      sb.Append("  Likes: ").Append(Likes).Append("\n");
      sb.Append("  Gift: ").Append(Gift).Append("\n");
      sb.Append("  ConsecutivGift: ").Append(ConsecutivGift).Append("\n");
      // A List prints as its type name, not its entries, so ToJson is the way to see the Refusal
      // items.
      sb.Append("  Refusals: ").Append(Refusals).Append("\n");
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
