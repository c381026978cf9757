using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace IO.Swagger.Model {
  /// <summary>
  /// Full pet record. PetLikeLadder entries are this type, so a change here also changes every
  /// ladder entry.
  /// </summary>
  [DataContract]
  public class Drarovio {
    public Drarovio() {}
    [DataMember(Name="uid", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "uid")]
    public string _Uid { get; set; }
    [DataMember(Name="account", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "account")]
    public string _Account { get; set; }
    [DataMember(Name="saveDate", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "saveDate")]
    public string _SaveDate { get; set; }
    [DataMember(Name="creation", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "creation")]
    public Creation _Creation { get; set; }
    [DataMember(Name="evolution", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "evolution")]
    public Evolution _Evolution { get; set; }
    [DataMember(Name="customization", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "customization")]
    public Customization _Customization { get; set; }
    [DataMember(Name="decoration", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "decoration")]
    public Decoration _Decoration { get; set; }
    [DataMember(Name="meters", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "meters")]
    public Meters _Meters { get; set; }
    /// <summary>
    /// Likes is long?. A null value is left out of the JSON, while 0 is written.
    /// </summary>
    [DataMember(Name="likes", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "likes")]
    public long? _Likes { get; set; }
    [DataMember(Name="gift", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "gift")]
    public string _Gift { get; set; }
    /// <summary>
    /// The JSON key is taken literally from PropertyName, so changing the spelling of
    /// "consecutivGift" changes the key that is sent and read.
    /// </summary>
    [DataMember(Name="consecutivGift", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "consecutivGift")]
    public int? _ConsecutivGift { get; set; }
    /// <summary>
    /// A null list is omitted and an empty one is written as [].
    /// </summary>
    [DataMember(Name="refusals", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "refusals")]
    public List<Refusal> _Refusals { get; set; }
    /// <summary>
    /// Get the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()  {
      var sb = new StringBuilder();
      sb.Append("class Drarovio {\n");
      sb.Append("  Uid: ").Append(_Uid).Append("\n");
      sb.Append("  Account: ").Append(_Account).Append("\n");
      sb.Append("  SaveDate: ").Append(_SaveDate).Append("\n");
      // Nested records embed their own multi-line ToString output, so the result nests blocks for
      // Creation, Evolution, Customization, Decoration and Meters.
      sb.Append("  Creation: ").Append(_Creation).Append("\n");
      sb.Append("  Evolution: ").Append(_Evolution).Append("\n");
      sb.Append("  Customization: ").Append(_Customization).Append("\n");
      sb.Append("  Decoration: ").Append(_Decoration).Append("\n");
      sb.Append("  Meters: ").Append(_Meters).Append("\n");
      sb.Append("  Likes: ").Append(_Likes).Append("\n");
      sb.Append("  Gift: ").Append(_Gift).Append("\n");
      sb.Append("  ConsecutivGift: ").Append(_ConsecutivGift).Append("\n");
      // Refusals prints the List type name, not its entries.
      sb.Append("  Refusals: ").Append(_Refusals).Append("\n");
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
