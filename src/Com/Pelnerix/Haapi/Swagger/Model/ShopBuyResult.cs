using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Com.Pelnerix.Haapi.Swagger.Model {
  /// <summary>
  /// The order made by a purchase.
  /// </summary>
  [DataContract]
  public class ShopBuyResult {
    public ShopBuyResult() {}
    [DataMember(Name="orderId", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "orderId")]
    public long? OrderId { get; set; }
  }
}
