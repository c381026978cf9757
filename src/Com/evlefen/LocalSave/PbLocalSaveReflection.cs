#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace com.evlefen.LocalSave {
/// <summary>Holder for reflection information generated from pbLocalSave.proto</summary>
[System.Diagnostics.DebuggerNonUserCodeAttribute()]
public static class PbLocalSaveReflection {
  #region Descriptor
  /// <summary>
  /// Holds the descriptor for the whole process. The static constructor assigns it once, and the
  /// shown code never reassigns it, so every read through Descriptor returns the same instance.
  /// </summary>
  static pbr::FileDescriptor descriptor;
  /// <summary>
  /// The runtime runs this at most once, on first use of the class, and blocks other threads until
  /// it finishes. If the Base64 text is malformed or the descriptor cannot be built, the exception
  /// surfaces as a TypeInitializationException. After that, every later access to the class fails
  /// for the rest of the process.
  /// </summary>
  static PbLocalSaveReflection() {
    // string.Concat joins the chunks in order into one Base64 text, and Convert.FromBase64String
    // turns it into the serialized schema bytes. Splitting the text into chunks does not change
    // the result, but the chunks must stay in this order. Any edit to the text changes the schema
    // and must be matched by the C# types and property names listed below.
    byte[] descriptorData = global::System.Convert.FromBase64String(
        string.Concat(
          "ChFwYkxvY2FsU2F2ZS5wcm90bxIJbG9jYWxTYXZlIoIYCgtQYkxvY2FsU2F2",
          "ZRq6DQoJUGJBY2NvdW50EgsKA3VpZBgBIAEoCRIMCgRuYW1lGAIgASgJEhQK",
          "DGNyZWF0aW9uRGF0ZRgDIAEoCRIMCgRHb2xkGAQgASgFEgwKBEdlbXMYBSAB",
          "KAUSRAoNbWluaUdhbWVTYXZlcxgGIAMoCzItLmxvY2FsU2F2ZS5QYkxvY2Fs",
          "U2F2ZS5QYkFjY291bnQuTWluaUdhbWVTYXZlEg4KBlRva2VucxgHIAEoBRIR",
          "Cgl0dXRvcmlhbHMYCCADKAUSQgoMYWNoaWV2ZW1lbnRzGAkgAygLMiwubG9j",
          "YWxTYXZlLlBiTG9jYWxTYXZlLlBiQWNjb3VudC5BY2hpZXZlbWVudBJMCg5l",
          "dm9sdXRpb25TYXZlcxgKIAMoCzI0LmxvY2FsU2F2ZS5QYkxvY2FsU2F2ZS5Q",
          "YkFjY291bnQuRXZvbHV0aW9uU2F2ZXNFbnRyeRIQCghzYXZlRGF0ZRgLIAEo",
          "CRI3CgZnYXJkZW4YDCABKAsyJy5sb2NhbFNhdmUuUGJMb2NhbFNhdmUuUGJB",
          "Y2NvdW50LkdhcmRlbhI1CgV2aXNpdBgNIAEoCzImLmxvY2FsU2F2ZS5QYkxv",
          "Y2FsU2F2ZS5QYkFjY291bnQuVmlzaXQSSgoNdHJhbnNmZXJTYXZlcxgOIAMo",
          "CzIzLmxvY2FsU2F2ZS5QYkxvY2FsU2F2ZS5QYkFjY291bnQuVHJhbnNmZXJT",
          "YXZlc0VudHJ5EjQKBWl0ZW1zGA8gAygLMiUubG9jYWxTYXZlLlBiTG9jYWxT",
          "YXZlLlBiQWNjb3VudC5JdGVtEhsKE0JlYXV0eUNvbnRlc3RTZWFzb24YECAB",
          "KAkSHgoWQmVhdXR5Q29udGVzdFZvdGVDb3VudBgRIAEoBRIiChpCZWF1dHlD",
          "b250ZXN0Vm90ZVN0YXJ0RGF0ZRgSIAEoCRIiChpCZWF1dHlDb250ZXN0Vm90",
          "ZUJvbnVzTWFzaxgTIAEoBRp7CgxNaW5pR2FtZVNhdmUSCgoCaWQYASABKAUS",
          "DQoFbGV2ZWwYAiABKAUSEQoJYmVzdFNjb3JlGAMgASgDEhQKDGFjaGlldmVt",
          "ZW50cxgEIAMoBRISCgpsZXZlbDVEYXRlGAUgASgJEhMKC2xldmVsMTBEYXRl",
          "GAYgASgJGigKC0FjaGlldmVtZW50EgoKAmlkGAEgASgFEg0KBXZhbHVlGAIg",
          "ASgFGmkKE0V2b2x1dGlvblNhdmVzRW50cnkSCwoDa2V5GAEgASgFEkEKBXZh",
          "bHVlGAIgASgLMjIubG9jYWxTYXZlLlBiTG9jYWxTYXZlLlBiQWNjb3VudC5F",
          "dm9sdXRpb25TYXZlTGlzdDoCOAEaUgoRRXZvbHV0aW9uU2F2ZUxpc3QSPQoF",
          "c2F2ZXMYASADKAsyLi5sb2NhbFNhdmUuUGJMb2NhbFNhdmUuUGJBY2NvdW50",
          "LkV2b2x1dGlvblNhdmUaOQoNRXZvbHV0aW9uU2F2ZRIMCgR0eXBlGAEgASgF",
          "EgsKA2FnZRgCIAEoBRINCgVnYW1lcxgDIAMoAxoXCgZHYXJkZW4SDQoFc2xv",
          "dHMYASABKAUaKwoFVmlzaXQSDgoGY3JlZXBzGAEgASgFEhIKCmNyZWVwc0Rh",
          "dGUYAiABKAkaZwoSVHJhbnNmZXJTYXZlc0VudHJ5EgsKA2tleRgBIAEoBRJA",
          "CgV2YWx1ZRgCIAEoCzIxLmxvY2FsU2F2ZS5QYkxvY2FsU2F2ZS5QYkFjY291",
          "bnQuVHJhbnNmZXJTYXZlTGlzdDoCOAEavAEKEFRyYW5zZmVyU2F2ZUxpc3QS",
          "SwoFZ2FtZXMYASADKAsyPC5sb2NhbFNhdmUuUGJMb2NhbFNhdmUuUGJBY2Nv",
          "dW50LlRyYW5zZmVyU2F2ZUxpc3QuR2FtZXNFbnRyeRpbCgpHYW1lc0VudHJ5",
          "EgsKA2tleRgBIAEoBRI8CgV2YWx1ZRgCIAEoCzItLmxvY2FsU2F2ZS5QYkxv",
          "Y2FsU2F2ZS5QYkFjY291bnQuVHJhbnNmZXJTYXZlOgI4ARqmAQoMVHJhbnNm",
          "ZXJTYXZlElEKCmdhbWVzQ291bnQYASADKAsyPS5sb2NhbFNhdmUuUGJMb2Nh",
          "bFNhdmUuUGJBY2NvdW50LlRyYW5zZmVyU2F2ZS5HYW1lc0NvdW50RW50cnkS",
          "EAoIbWF4Q291bnQYAiABKAUaMQoPR2FtZXNDb3VudEVudHJ5EgsKA2tleRgB",
          "IAEoAxINCgV2YWx1ZRgCIAEoBToCOAEaJAoESXRlbRIKCgJpZBgBIAEoBRIQ",
          "CghxdWFudGl0eRgCIAEoBRr6CAoFUGJQZXQSCwoDdWlkGAEgASgJEgwKBG5h",
          "bWUYAiABKAkSFAoMbWVua29pVHlwZUlkGAMgASgFEhMKC2V2b2x1dGlvbklk",
          "GAQgASgFEiQKHERFUFJFQ0FURURfZnV0dXJlRXZvbHV0aW9uSWQYBSABKAUS",
          "HAoUREVQUkVDQVRFRF9zYXZlZERhdGUYBiABKAMSHAoUREVQUkVDQVRFRF9z",
          "dGFydERhdGUYByABKAMSIAoYREVQUkVDQVRFRF9mdXR1cmVJbGxEYXRlGAgg",
          "ASgCEicKH0RFUFJFQ0FURURfZnV0dXJlTWVsYW5jaG9seURhdGUYCSABKAIS",
          "JQodREVQUkVDQVRFRF9mdXR1cmVZZWxsaW5nRGF0ZXMYCiADKAISHwoXREVQ",
          "UkVDQVRFRF9sYXN0R2lmdERhdGUYCyABKAISDgoGc3RhdGVzGAwgAygFEg4K",
          "BndlaWdodBgNIAEoAhIRCglkaXJ0aW5lc3MYDiABKAISFgoOd2VpZ2h0VGVu",
          "ZGVuY3kYDyABKAISEAoIa2luZG5lc3MYECABKAISDgoGbWFsaWNlGBEgASgC",
          "Eg4KBmVuZXJneRgSIAEoAhIRCgloYXBwaW5lc3MYEyABKAISDgoGaGVhbHRo",
          "GBQgASgCEhIKCmh1bmdyaW5lc3MYFSABKAISPgoMcG9vUG9zaXRpb25zGBYg",
          "AygLMigubG9jYWxTYXZlLlBiTG9jYWxTYXZlLlBiUGV0LlBvb1Bvc2l0aW9u",
          "EjAKBXNraW5zGBcgAygLMiEubG9jYWxTYXZlLlBiTG9jYWxTYXZlLlBiUGV0",
          "LlNraW4SHAoUQm90dG9tTGVmdERlY29yYXRpb24YGSABKAUSHQoVQm90dG9t",
          "UmlnaHREZWNvcmF0aW9uGBogASgFEhkKEVRvcExlZnREZWNvcmF0aW9uGBsg",
          "ASgFEhoKElRvcFJpZ2h0RGVjb3JhdGlvbhgcIAEoBRIZChFkaXJ0aW5lc3NU",
          "ZW5kZW5jeRgdIAEoAhIOCgZiZWF1dHkYHiABKAISNgoIcmVmdXNhbHMYHyAD",
          "KAsyJC5sb2NhbFNhdmUuUGJMb2NhbFNhdmUuUGJQZXQuUmVmdXNhbBILCgNB",
          "Z2UYICABKAUSEAoIc2F2ZURhdGUYISABKAkSEQoJc3RhcnREYXRlGCIgASgJ",
          "EhAKCGdpZnREYXRlGCMgASgJEhEKCWV2b2x1dGlvbhgkIAEoAhIWCg5naWZ0",
          "Q29uc2VjdXRpdhglIAEoBRIRCglQb29JdGVtSWQYJiABKAUSDQoFbGlrZXMY",
          "JyABKAMSEgoKYmFja2dyb3VuZBgoIAEoBRouCgtQb29Qb3NpdGlvbhIJCgF4",
          "GAEgASgCEgkKAXkYAiABKAISCQoBehgDIAEoAhokCgRTa2luEgwKBHR5cGUY",
          "ASABKAUSDgoGaXRlbUlkGAIgASgFGj4KB1JlZnVzYWwSEQoJYm9udGFyaWFu",
          "GAEgASgIEgwKBGRhdGUYAiABKAMSEgoKZGVzaXJlVHlwZRgDIAEoBRq4AQoW",
          "REVQUkVDQVRFRF9QYkludmVudG9yeRJXChBERVBSRUNBVEVEX2l0ZW1zGAEg",
          "AygLMj0ubG9jYWxTYXZlLlBiTG9jYWxTYXZlLkRFUFJFQ0FURURfUGJJbnZl",
          "bnRvcnkuREVQUkVDQVRFRF9JdGVtGkUKD0RFUFJFQ0FURURfSXRlbRIVCg1E",
          "RVBSRUNBVEVEX2lkGAEgASgFEhsKE0RFUFJFQ0FURURfcXVhbnRpdHkYAiAB",
          "KAVCFaoCEmNvbS5rcmVvLkxvY2FsU2F2ZWIGcHJvdG8z"));
    descriptor = pbr::FileDescriptor.FromGeneratedCode(descriptorData,
        new pbr::FileDescriptor[] { },
        new pbr::GeneratedClrTypeInfo(null, new pbr::GeneratedClrTypeInfo[] {
          new pbr::GeneratedClrTypeInfo(typeof(global::com.evlefen.LocalSave.PbLocalSave), global::com.evlefen.LocalSave.PbLocalSave.Parser, null, null, null, new pbr::GeneratedClrTypeInfo[] {
            new pbr::GeneratedClrTypeInfo(typeof(global::com.evlefen.LocalSave.PbLocalSave.Types.PbAccount), global::com.evlefen.LocalSave.PbLocalSave.Types.PbAccount.Parser, new[]{ "Uid", "Name", "CreationDate", "Gold", "Gems", "MiniGameSaves", "Tokens", "Tutorials", "Achievements", "EvolutionSaves", "SaveDate", "Garden", "Visit", "TransferSaves", "Items", "BeautyContestSeason", "BeautyContestVoteCount", "BeautyContestVoteStartDate", "BeautyContestVoteBonusMask" }, null, null, new pbr::GeneratedClrTypeInfo[] {
              new pbr::GeneratedClrTypeInfo(typeof(global::com.evlefen.LocalSave.PbLocalSave.Types.PbAccount.Types.MiniGameSave), global::com.evlefen.LocalSave.PbLocalSave.Types.PbAccount.Types.MiniGameSave.Parser, new[]{ "Id", "Level", "BestScore", "Achievements", "Level5Date", "Level10Date" }, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::com.evlefen.LocalSave.PbLocalSave.Types.PbAccount.Types.Achievement), global::com.evlefen.LocalSave.PbLocalSave.Types.PbAccount.Types.Achievement.Parser, new[]{ "Id", "Value" }, null, null, null),
              null,
              new pbr::GeneratedClrTypeInfo(typeof(global::com.evlefen.LocalSave.PbLocalSave.Types.PbAccount.Types.EvolutionSaveList), global::com.evlefen.LocalSave.PbLocalSave.Types.PbAccount.Types.EvolutionSaveList.Parser, new[]{ "Saves" }, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::com.evlefen.LocalSave.PbLocalSave.Types.PbAccount.Types.EvolutionSave), global::com.evlefen.LocalSave.PbLocalSave.Types.PbAccount.Types.EvolutionSave.Parser, new[]{ "Type", "Age", "Games" }, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::com.evlefen.LocalSave.PbLocalSave.Types.PbAccount.Types.Garden), global::com.evlefen.LocalSave.PbLocalSave.Types.PbAccount.Types.Garden.Parser, new[]{ "Slots" }, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::com.evlefen.LocalSave.PbLocalSave.Types.PbAccount.Types.Visit), global::com.evlefen.LocalSave.PbLocalSave.Types.PbAccount.Types.Visit.Parser, new[]{ "Creeps", "CreepsDate" }, null, null, null),
              null,
              new pbr::GeneratedClrTypeInfo(typeof(global::com.evlefen.LocalSave.PbLocalSave.Types.PbAccount.Types.TransferSaveList), global::com.evlefen.LocalSave.PbLocalSave.Types.PbAccount.Types.TransferSaveList.Parser, new[]{ "Games" }, null, null, new pbr::GeneratedClrTypeInfo[] { null, }),
              new pbr::GeneratedClrTypeInfo(typeof(global::com.evlefen.LocalSave.PbLocalSave.Types.PbAccount.Types.TransferSave), global::com.evlefen.LocalSave.PbLocalSave.Types.PbAccount.Types.TransferSave.Parser, new[]{ "GamesCount", "MaxCount" }, null, null, new pbr::GeneratedClrTypeInfo[] { null, }),
              new pbr::GeneratedClrTypeInfo(typeof(global::com.evlefen.LocalSave.PbLocalSave.Types.PbAccount.Types.Item), global::com.evlefen.LocalSave.PbLocalSave.Types.PbAccount.Types.Item.Parser, new[]{ "Id", "Quantity" }, null, null, null)}),
          new pbr::GeneratedClrTypeInfo(typeof(global::com.evlefen.LocalSave.PbLocalSave.Types.PbPet), global::com.evlefen.LocalSave.PbLocalSave.Types.PbPet.Parser, new[]{ "Uid", "Name", "DrarovioTypeId", "EvolutionId", "DEPRECATEDFutureEvolutionId", "DEPRECATEDSavedDate", "DEPRECATEDStartDate", "DEPRECATEDFutureIllDate", "DEPRECATEDFutureMelancholyDate", "DEPRECATEDFutureYellingDates", "DEPRECATEDLastGiftDate", "States", "Weight", "Dirtiness", "WeightTendency", "Kindness", "Malice", "Energy", "Happiness", "Health", "Hungriness", "PooPositions", "Skins", "BottomLeftDecoration", "BottomRightDecoration", "TopLeftDecoration", "TopRightDecoration", "DirtinessTendency", "Beauty", "Refusals", "Age", "SaveDate", "StartDate", "GiftDate", "Evolution", "GiftConsecutiv", "PooItemId", "Likes", "Background" }, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::com.evlefen.LocalSave.PbLocalSave.Types.PbPet.Types.PooPosition), global::com.evlefen.LocalSave.PbLocalSave.Types.PbPet.Types.PooPosition.Parser, new[]{ "X", "Y", "Z" }, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::com.evlefen.LocalSave.PbLocalSave.Types.PbPet.Types.Skin), global::com.evlefen.LocalSave.PbLocalSave.Types.PbPet.Types.Skin.Parser, new[]{ "Type", "ItemId" }, null, null, null),
              new pbr::GeneratedClrTypeInfo(typeof(global::com.evlefen.LocalSave.PbLocalSave.Types.PbPet.Types.Refusal), global::com.evlefen.LocalSave.PbLocalSave.Types.PbPet.Types.Refusal.Parser, new[]{ "Bontarian", "Date", "DesireType" }, null, null, null)}),
          new pbr::GeneratedClrTypeInfo(typeof(global::com.evlefen.LocalSave.PbLocalSave.Types.DEPRECATED_PbInventory), global::com.evlefen.LocalSave.PbLocalSave.Types.DEPRECATED_PbInventory.Parser, new[]{ "DEPRECATEDItems" }, null, null, new pbr::GeneratedClrTypeInfo[] { new pbr::GeneratedClrTypeInfo(typeof(global::com.evlefen.LocalSave.PbLocalSave.Types.DEPRECATED_PbInventory.Types.DEPRECATED_Item), global::com.evlefen.LocalSave.PbLocalSave.Types.DEPRECATED_PbInventory.Types.DEPRECATED_Item.Parser, new[]{ "DEPRECATEDId", "DEPRECATEDQuantity" }, null, null, null)})
        })}));
  }

  /// <summary>File descriptor for pbLocalSave.proto</summary>
  public static pbr::FileDescriptor Descriptor {
    // Reading this property first runs the static constructor if it has not run yet. The property
    // therefore returns either the fully built descriptor or throws the type initialization error
    // described above; it never returns a half-built value.
    get { return descriptor; }
  }
  #endregion
}
}
#endregion Designer generated code
