/*
 * The JSON and data-contract shape of the player's whole game account, which the account routes
 * read and save. Every member is a reference or a nullable value and is marked
 * EmitDefaultValue=false, so a member left null is left out when the object is written.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Com.Pelnerix.Dofuspets.Swagger.Model {
  /// <summary>
  /// The player's game account, saved as a whole; mirrors the account of the local save.
  /// </summary>
  [DataContract]
  public class Account {
    public Account() {}
    [DataMember(Name="uid", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "uid")]
    public string Uid { get; set; }
    [DataMember(Name="name", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "name")]
    public string Name { get; set; }
    /// <summary>
    /// Dates stay strings as sent; nothing here parses or checks their format.
    /// </summary>
    [DataMember(Name="creationDate", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "creationDate")]
    public string CreationDate { get; set; }
    [DataMember(Name="saveDate", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "saveDate")]
    public string SaveDate { get; set; }
    /// <summary>
    /// Nullable, so only null is left out on writing; a gold of 0 is still written.
    /// </summary>
    [DataMember(Name="gold", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "gold")]
    public int? Gold { get; set; }
    [DataMember(Name="gems", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "gems")]
    public int? Gems { get; set; }
    [DataMember(Name="tokens", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "tokens")]
    public int? Tokens { get; set; }
    [DataMember(Name="games", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "games")]
    public Dictionary<string, Game> Games { get; set; }
    [DataMember(Name="tutorials", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "tutorials")]
    public List<int?> Tutorials { get; set; }
    /// <summary>
    /// Values are nullable ints under string keys, so a key may be present with no value.
    /// </summary>
    [DataMember(Name="achievements", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "achievements")]
    public Dictionary<string, int?> Achievements { get; set; }
    /// <summary>
    /// Each key holds a list of Evolution entries, not a single one.
    /// </summary>
    [DataMember(Name="evolutions", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "evolutions")]
    public Dictionary<string, List<Evolution>> Evolutions { get; set; }
    [DataMember(Name="garden", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "garden")]
    public Garden Garden { get; set; }
    [DataMember(Name="items", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "items")]
    public List<Item> Items { get; set; }
  }
}
