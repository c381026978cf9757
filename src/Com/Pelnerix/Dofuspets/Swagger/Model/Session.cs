using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Com.Pelnerix.Dofuspets.Swagger.Model {
  /// <summary>
  /// A game-server session: its uid is sent back as the bearer token; PelnerixSession is the
  /// account-API session it was opened from.
  /// </summary>
  [DataContract]
  public class Session {
    public Session() {}
    [DataMember(Name="uid", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "uid")]
    public string Uid { get; set; }
    [DataMember(Name="pelnerixSession", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "pelnerixSession")]
    public long? PelnerixSession { get; set; }
  }
}
