/*
 * Holds one match record between two accounts: an identifier, both account strings, a game number,
 * the winning account and a score. ToString lays the six values out as labelled lines, and ToJson
 * writes them as indented JSON under the camelCase keys given in the attributes. Nothing here
 * relates the fields to each other, so AccountWin is stored exactly as given.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Com.Pelnerix.Dofuspets.Swagger.Model {
  [DataContract]
  public class Domination {
    public Domination() {}
    /// <summary>
    /// Uid is a plain string, and only null is dropped from the JSON, so an empty string is still
    /// written as "".
    /// </summary>
    [DataMember(Name="uid", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "uid")]
    public string Uid { get; set; }
    [DataMember(Name="accountOne", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "accountOne")]
    public string AccountOne { get; set; }
    [DataMember(Name="accountTwo", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "accountTwo")]
    public string AccountTwo { get; set; }
    [DataMember(Name="game", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "game")]
    public int? Game { get; set; }
    [DataMember(Name="accountWin", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "accountWin")]
    public string AccountWin { get; set; }
    /// <summary>
    /// Score is a long? and Game an int?. With EmitDefaultValue=false only null is omitted, so a
    /// score of 0 is still written as 0.
    /// </summary>
    [DataMember(Name="score", EmitDefaultValue=false)]
    [JsonProperty(PropertyName = "score")]
    public long? Score { get; set; }
    /// <summary>
    /// Get the string presentation of the object
    /// </summary>
    /// <returns>String presentation of the object</returns>
    public override string ToString()  {
      var sb = new StringBuilder();
      sb.Append("class Domination {\n");
      sb.Append("  Uid: ").Append(Uid).Append("\n");
      sb.Append("  AccountOne: ").Append(AccountOne).Append("\n");
      sb.Append("  AccountTwo: ").Append(AccountTwo).Append("\n");
      sb.Append("  Game: ").Append(Game).Append("\n");
      sb.Append("  AccountWin: ").Append(AccountWin).Append("\n");
      sb.Append("  Score: ").Append(Score).Append("\n");
      sb.Append("}\n");
      return sb.ToString();
    }
  
  /// <summary>
  /// Get the JSON string presentation of the object
  /// </summary>
  /// <returns>JSON string presentation of the object</returns>
    public string ToJson() {
      return JsonConvert.SerializeObject(this, Formatting.Indented);
    }
  }
}
