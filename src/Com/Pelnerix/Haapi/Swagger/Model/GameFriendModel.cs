/*
 * Pairs two account ids as one friend link, both nullable so either can be absent from the
 * payload.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Com.Pelnerix.Haapi.Swagger.Model {
  /// <summary>
  /// A friendship between two platform accounts.
  /// </summary>
  [DataContract]
  public class GameFriendModel {
    public GameFriendModel() {}
    /// <summary>
    /// Null account ids are left out when written by the DataContract serializer.
    /// </summary>
    [DataMember(Name="friendFromAccount", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "friendFromAccount")]
    public long? FriendFromAccount { get; set; }
    [DataMember(Name="friendToAccount", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "friendToAccount")]
    public long? FriendToAccount { get; set; }
  }
}
