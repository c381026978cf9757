using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Com.Pelnerix.Haapi.Swagger.Model {
  /// <summary>
  /// A one-time token that signs in to a game server.
  /// </summary>
  [DataContract]
  public class Token {
    public Token() {}
    [DataMember(Name="token", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "token")]
    public string _Token { get; set; }
  }
}
