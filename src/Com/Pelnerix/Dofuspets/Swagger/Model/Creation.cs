/*
 * Plain property bag for a new pet; DataMember and JsonProperty give both serializers the same
 * wire names.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Com.Pelnerix.Dofuspets.Swagger.Model {
  /// <summary>
  /// What a pet is born with.
  /// </summary>
  [DataContract]
  public class Creation {
    public Creation() {}
    [DataMember(Name="name", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "name")]
    public string Name { get; set; }
    /// <summary>
    /// Nullable, so an absent breed stays null instead of turning into 0.
    /// </summary>
    [DataMember(Name="breed", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "breed")]
    public int? Breed { get; set; }
    [DataMember(Name="birthDate", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "birthDate")]
    public string BirthDate { get; set; }
  }
}
