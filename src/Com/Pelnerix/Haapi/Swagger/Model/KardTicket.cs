/*
 * Wraps a single gift code string, serialized under "code".
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Com.Pelnerix.Haapi.Swagger.Model {
  /// <summary>
  /// A consumed gift code.
  /// </summary>
  [DataContract]
  public class KardTicket {
    public KardTicket() {}
    /// <summary>
    /// A null code is left out of the output.
    /// </summary>
    [DataMember(Name="code", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "code")]
    public string Code { get; set; }
  }
}
