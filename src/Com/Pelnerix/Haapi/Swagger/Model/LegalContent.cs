/*
 * Pairs a terms text with the version string naming it, both mapped to lower-case JSON keys.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Com.Pelnerix.Haapi.Swagger.Model {
  /// <summary>
  /// Terms of use.
  /// </summary>
  [DataContract]
  public class LegalContent {
    public LegalContent() {}
    /// <summary>
    /// A null version or content is omitted from DataContract output.
    /// </summary>
    [DataMember(Name="version", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "version")]
    public string Version { get; set; }
    [DataMember(Name="content", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "content")]
    public string Content { get; set; }
  }
}
