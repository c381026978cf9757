using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Com.Pelnerix.Dofuspets.Swagger.Model {
  /// <summary>
  /// Position of a poo beside the pet.
  /// </summary>
  [DataContract]
  public class Poo {
    public Poo() {}
    [DataMember(Name="x", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "x")]
    public float? X { get; set; }
    [DataMember(Name="y", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "y")]
    public float? Y { get; set; }
  }
}
