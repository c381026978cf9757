/*
 * The platform account's numeric id and login, filled from the account routes' JSON; a missing id
 * reads as null.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Com.Pelnerix.Haapi.Swagger.Model {
  /// <summary>
  /// The platform account.
  /// </summary>
  [DataContract]
  public class Account {
    public Account() {}
    [DataMember(Name="id", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "id")]
    public long? Id { get; set; }
    [DataMember(Name="login", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "login")]
    public string Login { get; set; }
  }
}
