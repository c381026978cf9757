/*
 * Exports a ScriptableObject to JSON in a Data folder under the working directory, writing only
 * members marked with JsonData. Each export also rewrites two files that pair every AgeType and
 * EvolutionType value with its number and name. MYContractResolver filters the members. The two
 * private wrapper classes store the same enum value twice, so it serializes once as an integer and
 * once as a string.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using System.Linq;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using UnityEngine;

public static class DataSaver
{
    private class AgeToJson
    {
        [JsonData]
        public AgeType AgeOrdinal;
        [JsonData]
        [JsonConverter(typeof(StringEnumConverter))]
        public AgeType AgeToString;
        public AgeToJson(AgeType age)
        {
            // The plain field serializes as the enum's integer, and the StringEnumConverter field
            // as its name, e.g. both entries for the same value.
            AgeOrdinal = AgeToString = age;
        }
    }

    private class EvolutionTypeToJson
    {
        [JsonData]
        public EvolutionType EvolutionTypeOrdinal;
        [JsonData]
        [JsonConverter(typeof(StringEnumConverter))]
        public EvolutionType EvolutionTypeToString;
        public EvolutionTypeToJson(EvolutionType evolutionType)
        {
            EvolutionTypeOrdinal = EvolutionTypeToString = evolutionType;
        }
    }

    public class MYContractResolver : DefaultContractResolver
    {
        protected override System.Collections.Generic.IList<JsonProperty> CreateProperties(Type type,
            MemberSerialization memberSerialization)
        {
            var list = new System.Collections.Generic.List<JsonProperty>();
            foreach (var prop in base.CreateProperties(type, memberSerialization))
            {
                // Keeps a property only when JsonData is found on the member itself (inherit is
                // false); any other member is left out of the JSON.
                if (prop.AttributeProvider.GetAttributes(typeof(JsonDataAttribute), false).IsNotEmpty())
                    list.Add(prop);
            }
            return list;
        }
    }

    /// <summary>
    /// Resolved once, when the class is first used, from the process's working directory.
    /// </summary>
    private static readonly string DataRoot = Path.GetFullPath(Directory.GetCurrentDirectory() + "/Data/");

    private static void ExportEnumBinding()
    {
        var ageTypeList = Enum.GetValues(typeof(AgeType)).Cast<AgeType>().Select(age => new AgeToJson(age)).ToList();
        var jsonAgeTypeFile = JsonConvert.SerializeObject(ageTypeList, new JsonSerializerSettings() { ContractResolver = new MYContractResolver() });
        File.WriteAllText(DataRoot + "AgeTypes.json", jsonAgeTypeFile);

        var evolutionTypeList = Enum.GetValues(typeof(EvolutionType)).Cast<EvolutionType>().Select(evolutionType => new EvolutionTypeToJson(evolutionType)).ToList();
        var jsonEvolutionTypeFile = JsonConvert.SerializeObject(evolutionTypeList, new JsonSerializerSettings() { ContractResolver = new MYContractResolver() });
        File.WriteAllText(DataRoot + "EvolutionTypes.json", jsonEvolutionTypeFile);
    }

    public static void ExportAssetsToJsonFile(ScriptableObject asset)
    {
        // The folder is created only here; ExportEnumBinding writes into DataRoot without
        // checking, so it depends on this call running first.
        if (!Directory.Exists(DataRoot))
            Directory.CreateDirectory(DataRoot);

        var oeuf = JsonConvert.SerializeObject(asset, new JsonSerializerSettings(){ContractResolver = new MYContractResolver()} );
        // The file is named after the asset, so two assets with the same name overwrite each
        // other's file.
        File.WriteAllText(DataRoot + asset.name+".json", oeuf);
        ExportEnumBinding();
    }
}

/// <summary>
/// Marker attribute with no data; MYContractResolver uses it to choose which members are exported.
/// </summary>
public class JsonDataAttribute: Attribute
{
    public JsonDataAttribute() {}
 }
