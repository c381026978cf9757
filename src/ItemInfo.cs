/*
 * Describes one shop item as a Unity asset: its prices, flags, text and icon, with the fields
 * marked for JSON kept apart from the editor-only icon. Price helpers treat an item as gold-priced
 * whenever its gem price is zero or less, and weight gem prices so both currencies can be ranked
 * together. The stat bonus methods return zero here and are virtual for subtypes to override. A
 * factory picks the subtype to create from the item type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Com.Pelnerix.Haapi.Swagger.Api;
using Com.Pelnerix.Haapi.Swagger.Model;
using IO.Swagger.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;
using UnityEngine.Purchasing;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[Serializable]
public class ItemInfo : ScriptableObject, IComparable<ItemInfo> {
  [JsonData] public string Description;
  [JsonData] public int HardPrice;
  public Sprite Icon;
  [JsonData] public int ItemId;

  [JsonData]
  [JsonConverter(typeof(StringEnumConverter))]
  public ItemType ItemType;

  [JsonData] public int MaxQuantity;

  [JsonData] public int SoftPrice;

  [JsonData] public bool AutoConsumeItem;

  [JsonData] public bool SpinWheelExclusive;

  [JsonData] public bool GardenMissionExclusive;

  [JsonData] public bool HideInShop;

  [JsonData]
  [JsonConverter(typeof(StringEnumConverter))]
  public ItemStatType ItemStatType;

  [JsonData] public string StoreKey;

  [JsonData] public string Name = string.Empty;

  /// <summary>
  /// True for skins and for decorations other than POO. For a decoration this object must be a
  /// DecorationItemInfo, or the cast throws.
  /// </summary>
  public bool QuantityIslevel() {
    return (ItemType == ItemType.Decoration && ((DecorationItemInfo) this).DecorationType != DecorationType.POO) ||
           ItemType == ItemType.Skin;
  }

  public ItemInfo() {
  }

  /// <summary>
  /// Falls back to the raw Name when no translation service exists yet; the description getter
  /// below does the same.
  /// </summary>
  public string GetTranslatedName() {
    var instance = TranslationBase.Instance;
    return instance != null ? instance.GetTranslationFor(Name) : Name;
  }

  public string GetTranslatedDescription() {
    var instance = TranslationBase.Instance;
    return instance != null ? instance.GetTranslationFor(Description) : Description;
  }

  /// <summary>
  /// Uses SoftPrice when HardPrice is zero or negative. An item with HardPrice 3 and SoftPrice 500
  /// reports 3.
  /// </summary>
  public int Price => IsSoftPrice() ? SoftPrice : HardPrice;

  public bool UserHasEnoughMoney {
    get {
      // Gold pays soft prices and gems pay hard prices, and User.Instance must already exist.
      return IsSoftPrice() ? User.Instance.Gold >= SoftPrice : User.Instance.Gems >= HardPrice;
    }
  }

  public bool IsSoftPrice() {
    return HardPrice <= 0;
  }

  /// <summary>
  /// A gem price counts 40 times a gold price so both can be compared. HardPrice 5 gives 200, while
  /// a gold-only item with SoftPrice 150 gives 150.
  /// </summary>
  public int PonderatedPrice() {
    return IsSoftPrice() ? Price : 40 * Price;
  }

  /// <summary>
  /// A non-empty StoreKey marks the item as bought with real money, whatever its in-game prices.
  /// </summary>
  public bool IsRealCurrencyPrice() {
    return !string.IsNullOrEmpty(StoreKey);
  }

  public override string ToString() {
    return $"{Name} id={ItemId}";
  }

  public virtual int BonusSatiety() {
    return 0;
  }

  public virtual int BonusHealth() {
    return 0;
  }

  public virtual int BonusHappiness() {
    return 0;
  }

  public virtual int BonusCalories() {
    return 0;
  }

  public virtual int BonusEnergy() {
    return 0;
  }

  public virtual int BonusBeauty() {
    return 0;
  }

  public virtual int BonusDirtiness() {
    return 0;
  }

  public virtual bool MustDisplayOnShop() {
    // Items reserved for the spin wheel or garden missions, or flagged hidden, stay out of the
    // shop.
    return !GardenMissionExclusive && !SpinWheelExclusive && !HideInShop;
  }

  /// <summary>
  /// ScriptableObjects must come from CreateInstance. None and Incubator both yield a plain
  /// ItemInfo, and any other unlisted value yields null.
  /// </summary>
  public static ItemInfo CreateItemType(ItemType itemType) {
    switch (itemType) {
      case ItemType.None:
        return CreateInstance<ItemInfo>();
      case ItemType.Food:
        return CreateInstance<FoodItemInfo>();
      case ItemType.Treatment:
        return CreateInstance<TreatmentItemInfo>();
      case ItemType.Skin:
        return CreateInstance<SkinItemInfo>();
      case ItemType.Decoration:
        return CreateInstance<DecorationItemInfo>();
      case ItemType.Background:
        return CreateInstance<BackgroundItemInfo>();
      case ItemType.KamasPack:
        return CreateInstance<KamasPackItemInfo>();
      case ItemType.GemsPack:
        return CreateInstance<GemsPackItemInfo>();
      case ItemType.TokenPack:
        return CreateInstance<TokenPackItemInfo>();
      case ItemType.Incubator:
        return CreateInstance<ItemInfo>();
      default:
        return null;
    }
  }

  /// <summary>
  /// Copies identity, text, quantity cap, icon and both prices. The flags, StoreKey and
  /// ItemStatType keep this instance's values.
  /// </summary>
  public void CopyFrom(ItemInfo item) {
    ItemId = item.ItemId;
    ItemType = item.ItemType;
    Name = item.Name;
    Description = item.Description;
    MaxQuantity = item.MaxQuantity;
    Icon = item.Icon;
    SoftPrice = item.SoftPrice;
    HardPrice = item.HardPrice;
  }

  /// <summary>
  /// Orders by HardPrice, then SoftPrice, then ItemId, and places null before any item. For two
  /// items with HardPrice 0 and SoftPrice 100 and 50, the one priced 50 comes first.
  /// </summary>
  public int CompareTo(ItemInfo other) {
    if (ReferenceEquals(this, other)) return 0;
    if (ReferenceEquals(null, other)) return 1;
    var hardComparison = HardPrice.CompareTo(other.HardPrice);
    if (hardComparison != 0) return hardComparison;
    var softComparison = SoftPrice.CompareTo(other.SoftPrice);
    if (softComparison != 0) return softComparison;
    var valueComparison = ItemId.CompareTo(other.ItemId);
    return valueComparison;
  }

  /// <summary>
  /// Ranks FLOOR before PROP before every other decoration type, so FLOOR against PROP gives -1.
  /// Two different types outside these both rank 2 and compare equal. Both items must be
  /// DecorationItemInfo, or the casts throw.
  /// </summary>
  public int DecorationComparison(ItemInfo other) {
    var current = (DecorationItemInfo) this;
    var inOther = (DecorationItemInfo) other;

    var compare1 = current.DecorationType;
    var compare2 = inOther.DecorationType;
    if (Equals(compare1, compare2))
      return 0;
    var rank1 = compare1 == DecorationType.FLOOR ? 0 : compare1 == DecorationType.PROP ? 1 : 2;
    var rank2 = compare2 == DecorationType.FLOOR ? 0 : compare2 == DecorationType.PROP ? 1 : 2;
    return Comparer<int>.Default.Compare(rank1, rank2);
  }
}
