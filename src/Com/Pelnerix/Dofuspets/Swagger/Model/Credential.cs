/*
 * Holds one account's links to its sign-in identities. Each identity is nullable, so an unlinked
 * one stays null, and with EmitDefaultValue=false DataContractSerializer leaves it out when
 * writing.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Com.Pelnerix.Dofuspets.Swagger.Model {
  /// <summary>
  /// Links a game account to its sign-in identities.
  /// </summary>
  [DataContract]
  public class Credential {
    public Credential() {}
    [DataMember(Name="account", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "account")]
    public string Account { get; set; }
    /// <summary>
    /// A number, unlike the two string identities below it.
    /// </summary>
    [DataMember(Name="pelnerix", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "pelnerix")]
    public long? Pelnerix { get; set; }
    [DataMember(Name="facebook", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "facebook")]
    public string Facebook { get; set; }
    [DataMember(Name="google", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "google")]
    public string Google { get; set; }
  }
}
