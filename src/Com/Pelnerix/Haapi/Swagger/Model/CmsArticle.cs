/*
 * One news item from the CMS listing: a numeric id plus category, name, date, url and baseline
 * strings, deserialized as they are with no checks.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Com.Pelnerix.Haapi.Swagger.Model {
  /// <summary>
  /// A news article.
  /// </summary>
  [DataContract]
  public class CmsArticle {
    public CmsArticle() {}
    /// <summary>
    /// Nullable long: an absent id reads as null.
    /// </summary>
    [DataMember(Name="id", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "id")]
    public long? Id { get; set; }
    [DataMember(Name="category", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "category")]
    public string Category { get; set; }
    [DataMember(Name="name", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "name")]
    public string Name { get; set; }
    /// <summary>
    /// Stays a string; no date parsing happens here, so comparing dates needs a conversion first.
    /// </summary>
    [DataMember(Name="date", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "date")]
    public string Date { get; set; }
    [DataMember(Name="url", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "url")]
    public string Url { get; set; }
    [DataMember(Name="baseline", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "baseline")]
    public string Baseline { get; set; }
  }
}
