/*
 * One incubating egg of an account: its uid, owner account, name, start date, breed and type. All
 * are carried as strings or nullable integers, with no logic.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Com.Pelnerix.Dofuspets.Swagger.Model {
  /// <summary>
  /// An egg in the incubator; Date is its start.
  /// </summary>
  [DataContract]
  public class Incubator {
    public Incubator() {}
    [DataMember(Name="uid", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "uid")]
    public string Uid { get; set; }
    [DataMember(Name="account", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "account")]
    public string Account { get; set; }
    [DataMember(Name="name", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "name")]
    public string Name { get; set; }
    /// <summary>
    /// Kept as the raw string from the payload; nothing here parses or checks its format, so
    /// callers must convert it themselves.
    /// </summary>
    [DataMember(Name="date", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "date")]
    public string Date { get; set; }
    [DataMember(Name="breed", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "breed")]
    public int? Breed { get; set; }
    [DataMember(Name="type", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "type")]
    public int? Type { get; set; }
  }
}
