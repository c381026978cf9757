/*
 * The look of a candidate pet: creation, evolution, decoration, customization and poos, plus one
 * pose given as an animation index and a frame.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Com.Pelnerix.Dofuspets.Swagger.Model {
  /// <summary>
  /// How a candidate pet looks and poses.
  /// </summary>
  [DataContract]
  public class BeautyContestPet {
    public BeautyContestPet() {}
    [DataMember(Name="creation", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "creation")]
    public Creation Creation { get; set; }
    [DataMember(Name="evolution", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "evolution")]
    public Evolution Evolution { get; set; }
    [DataMember(Name="decoration", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "decoration")]
    public Decoration Decoration { get; set; }
    [DataMember(Name="customization", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "customization")]
    public Customization Customization { get; set; }
    /// <summary>
    /// A list, so a pet may carry any number of Poo entries, including none.
    /// </summary>
    [DataMember(Name="poos", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "poos")]
    public List<Poo> Poos { get; set; }
    /// <summary>
    /// Same pair of values, by name, as the animIndex and animFrame that BeautyContestApi.Create
    /// sends; both are nullable and left out when null.
    /// </summary>
    [DataMember(Name="animationIndex", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "animationIndex")]
    public int? AnimationIndex { get; set; }
    [DataMember(Name="animationFrame", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "animationFrame")]
    public int? AnimationFrame { get; set; }
  }
}
