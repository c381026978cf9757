using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Com.Pelnerix.Haapi.Swagger.Model {
  /// <summary>
  /// What an article gives, as a game action.
  /// </summary>
  [DataContract]
  public class ShopReference {
    public ShopReference() {}
    [DataMember(Name="referenceGameaction", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "referenceGameaction")]
    public ShopReferenceGameaction ReferenceGameaction { get; set; }
  }
}
