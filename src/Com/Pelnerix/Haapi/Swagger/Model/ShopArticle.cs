/*
 * Describes one shop entry: its ids, display name, price with its currency code, an optional end
 * date, and the references listing what buying it grants. Every member is nullable, so any of them
 * may be missing from the payload, and DataContract output skips those left null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Com.Pelnerix.Haapi.Swagger.Model {
  /// <summary>
  /// An article of the shop.
  /// </summary>
  [DataContract]
  public class ShopArticle {
    public ShopArticle() {}
    [DataMember(Name="id", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "id")]
    public long? Id { get; set; }
    [DataMember(Name="key", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "key")]
    public string Key { get; set; }
    [DataMember(Name="name", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "name")]
    public string Name { get; set; }
    /// <summary>
    /// Price is a single-precision float paired with the Currency string; nothing here converts
    /// between currencies.
    /// </summary>
    [DataMember(Name="price", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "price")]
    public float? Price { get; set; }
    [DataMember(Name="currency", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "currency")]
    public string Currency { get; set; }
    [DataMember(Name="enddate", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "enddate")]
    public DateTime? Enddate { get; set; }
    [DataMember(Name="references", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "references")]
    public List<ShopReference> References { get; set; }
  }
}
