/*
 * One candidate entry as the beauty contest routes return it: owner account, season, rating and
 * the pet's look.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Com.Pelnerix.Dofuspets.Swagger.Model {
  /// <summary>
  /// A pet entered in a season of the beauty contest.
  /// </summary>
  [DataContract]
  public class BeautyContestCandidate {
    public BeautyContestCandidate() {}
    [DataMember(Name="uid", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "uid")]
    public string Uid { get; set; }
    [DataMember(Name="account", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "account")]
    public string Account { get; set; }
    /// <summary>
    /// The season is a string, the same form the season query values take.
    /// </summary>
    [DataMember(Name="season", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "season")]
    public string Season { get; set; }
    /// <summary>
    /// Nullable like every member, so an absent elo stays null rather than 0; the Ladder route
    /// takes an elo query value too.
    /// </summary>
    [DataMember(Name="elo", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "elo")]
    public int? Elo { get; set; }
    [DataMember(Name="pet", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "pet")]
    public BeautyContestPet Pet { get; set; }
  }
}
