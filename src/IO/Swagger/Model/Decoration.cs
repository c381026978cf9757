/*
 * Stores the four nullable corner integers of a decoration and renders them either as a labelled
 * text block or as indented JSON under the keys bottomLeft, bottomRight, topLeft and topRight. The
 * attributes alone control serialization, so a null corner is left out of the JSON while 0 is
 * still written, because the default of int? is null.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Com.Pelnerix.Dofuspets.Swagger.Model {
  [DataContract]
  public class Decoration {
    public Decoration() {}
    [DataMember(Name="bottomLeft", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "bottomLeft")]
    public int? BottomLeft { get; set; }
    [DataMember(Name="bottomRight", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "bottomRight")]
    public int? BottomRight { get; set; }
    [DataMember(Name="topLeft", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "topLeft")]
    public int? TopLeft { get; set; }
    [DataMember(Name="topRight", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "topRight")]
    public int? TopRight { get; set; }
    /// <summary>
    /// Get the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()  {
      var sb = new StringBuilder();
      sb.Append("class Decoration {\n");
      // A null corner appends nothing, so it prints as an empty value after its label.
      sb.Append("  BottomLeft: ").Append(BottomLeft).Append("\n");
      sb.Append("  BottomRight: ").Append(BottomRight).Append("\n");
      sb.Append("  TopLeft: ").Append(TopLeft).Append("\n");
      sb.Append("  TopRight: ").Append(TopRight).Append("\n");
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
