using System.Collections.Generic;
using System.IO;
using com.evlefen.LocalSave;
using Google.Protobuf;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The save files under Application.persistentDataPath: the account and the pet in protobuf
/// (PbLocalSave), the standalone inventory that older versions wrote, and the news in JSON. A
/// missing file loads as null (an empty list for the news).
/// </summary>
public static class LocalSaveManager
{
    private const string AccountFile = "account.sav";
    private const string PetFile = "pet.sav";
    private const string InventoryFile = "inventory.sav";
    private const string NewsFile = "news.json";

    public static PbLocalSave.Types.PbAccount LoadAccount()
    {
        return Load(AccountFile, PbLocalSave.Types.PbAccount.Parser);
    }

    public static void SaveAccount(PbLocalSave.Types.PbAccount account)
    {
        Write(AccountFile, account.ToByteArray());
    }

    public static void DeleteAccountSave()
    {
        Delete(AccountFile);
    }

    public static PbLocalSave.Types.PbPet LoadPet()
    {
        return Load(PetFile, PbLocalSave.Types.PbPet.Parser);
    }

    public static void SavePet(PbLocalSave.Types.PbPet pet)
    {
        Write(PetFile, pet.ToByteArray());
    }

    public static void DeletePetSave()
    {
        Delete(PetFile);
    }

    /// <summary>
    /// The inventory that older versions saved apart from the account; null when there is none.
    /// </summary>
    public static PbLocalSave.Types.DEPRECATED_PbInventory LoadLocalInventory()
    {
        return Load(InventoryFile, PbLocalSave.Types.DEPRECATED_PbInventory.Parser);
    }

    /// <summary>
    /// Once the account holds the items, the old inventory file must not override them again.
    /// </summary>
    public static void DeleteLocalInventory()
    {
        Delete(InventoryFile);
    }

    public static List<NewsArticle> LoadNews()
    {
        var path = PathOf(NewsFile);
        if (!File.Exists(path))
            return new List<NewsArticle>();
        return JsonConvert.DeserializeObject<List<NewsArticle>>(File.ReadAllText(path)) ?? new List<NewsArticle>();
    }

    public static void SaveNews(List<NewsArticle> news)
    {
        Write(NewsFile, System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(news)));
    }

    private static string PathOf(string file)
    {
        return Path.Combine(Application.persistentDataPath, file);
    }

    private static T Load<T>(string file, MessageParser<T> parser) where T : IMessage<T>
    {
        var path = PathOf(file);
        if (!File.Exists(path))
            return default(T);
        return parser.ParseFrom(File.ReadAllBytes(path));
    }

    private static void Write(string file, byte[] content)
    {
        var path = PathOf(file);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, content);
    }

    private static void Delete(string file)
    {
        var path = PathOf(file);
        if (File.Exists(path))
            File.Delete(path);
    }
}
