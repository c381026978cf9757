/*
 * Loads every item from the assigned ItemList once, in Awake, and indexes it by id, by item type
 * and, for skins, by skin type. It also records for each type a weighted-price ceiling and the sum
 * of each item's distance below that ceiling. The random pickers filter one type's list against
 * the pet's current stats or equipment. They return a uniformly chosen match, or null when nothing
 * matches.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ItemManager : MonoBehaviour {
  public static int OneKama = 2006;
  public static int OneGem = 2026;
  public static int OneToken = 2030;
  public ItemList ItemList;

  public static ItemManager Instance;
  public Dictionary<int, ItemInfo> ItemsInfos = new Dictionary<int, ItemInfo>();

  public Dictionary<ItemType, List<ItemInfo>> ItemsInfosByType = new Dictionary<ItemType, List<ItemInfo>>();

  /// <summary>
  /// Keeps the first instance as the singleton across scene loads and destroys later copies before
  /// they index anything a second time.
  /// </summary>
  private void Awake() {
    if (Instance != null) {
      Destroy(gameObject);
      return;
    }

    Instance = this;
    DontDestroyOnLoad(gameObject);
    Initialize();
  }

  /// <summary>
  /// Needs ItemList to be set in the inspector. Dictionary.Add throws on a repeated ItemId, and a
  /// Skin-typed entry must be a SkinItemInfo for the cast to succeed.
  /// </summary>
  private void Initialize() {
    foreach (var info in ItemList.ItemsInfosList) {
      ItemsInfos.Add(info.ItemId, info);
      var imt = info.ItemType;
      var price = info.PonderatedPrice();

      if (!MaxPriceByType.ContainsKey(imt))
        MaxPriceByType[imt] = 0;

      // The ceiling becomes price + 1 only when a price exceeds it. Prices 10 then 10 leave 11,
      // and 10 then 11 also leave 11, so the ceiling is at least every price of its type.
      if (price > MaxPriceByType[imt])
        MaxPriceByType[imt] = price + 1;

      if (!ItemsInfosByType.ContainsKey(imt))
        ItemsInfosByType.Add(imt, new List<ItemInfo>());

      if (imt == ItemType.Skin) {
        var skin = (SkinItemInfo) info;
        var skype = skin.SkinType;

        if (!SkinItemsInfosByType.ContainsKey(skype))
          SkinItemsInfosByType.Add(skype, new List<SkinItemInfo>());

        SkinItemsInfosByType[skype].Add(skin);
      }

      ItemsInfosByType[imt].Add(info);
    }

    // Runs after the first loop so that each ceiling is final. Every item adds ceiling minus its
    // price, so cheaper items add more: with ceiling 11, prices 10 and 4 give 1 + 7 = 8.
    foreach (var info in ItemsInfos.Values.ToList()) {
      var imt = info.ItemType;
      var price = info.PonderatedPrice();

      if (!InversedTotalPriceByType.ContainsKey(imt))
        InversedTotalPriceByType[imt] = 0;

      InversedTotalPriceByType[imt] += MaxPriceByType[imt] - price;
    }
  }

  public Dictionary<SkinType, List<SkinItemInfo>> SkinItemsInfosByType = new Dictionary<SkinType, List<SkinItemInfo>>();
  public Dictionary<ItemType, int> InversedTotalPriceByType = new Dictionary<ItemType, int>();
  public Dictionary<ItemType, int> MaxPriceByType = new Dictionary<ItemType, int>();

  /// <summary>
  /// Throws KeyNotFoundException if no Treatment item was loaded. Otherwise it returns a random
  /// treatment of the given kind, or null.
  /// </summary>
  public ItemInfo GetTreatment(TreatmentType treatmentType) {
    var items = new List<ItemInfo>();
    items.AddRange(ItemsInfosByType[ItemType.Treatment]
      .FindAll(info => ((TreatmentItemInfo) info).TreatmentType == treatmentType));
    if (items.Count == 0) return null;
    // Random.Range with ints excludes the upper bound, so the index stays within the list.
    return items[Random.Range(0, items.Count)];
  }

  public ItemInfo GetRandomItemForLife(float life) {
    var items = new List<ItemInfo>();

    // Keeps foods whose Health lies strictly between a quarter of life and life; for life 80,
    // Health 21 to 79 qualifies. Full-heal treatments join only at life 75 or more.
    items = ItemsInfosByType[ItemType.Food].FindAll(info =>
      life > ((FoodItemInfo) info).Health && ((FoodItemInfo) info).Health > life / 4);
    items.AddRange(ItemsInfosByType[ItemType.Treatment].FindAll(info =>
      life >= 75 && ((((TreatmentItemInfo) info).TreatmentType == TreatmentType.FullHeal) ||
                     ((TreatmentItemInfo) info).TreatmentType == TreatmentType.FullHealth)));

    if (items.Count == 0) return null;
    return items[Random.Range(0, items.Count)];
  }

  public ItemInfo GetRandomItemForHungriness(float hungriness) {
    var items = new List<ItemInfo>();
    items = ItemsInfosByType[ItemType.Food]
      .FindAll(info => hungriness > ((FoodItemInfo) info).Satiety);
    items.AddRange(ItemsInfosByType[ItemType.Treatment].FindAll(info =>
      hungriness >= 75 && ((((TreatmentItemInfo) info).TreatmentType == TreatmentType.FullHeal) ||
                           ((TreatmentItemInfo) info).TreatmentType == TreatmentType.FullSaciety)));
    if (items.Count == 0) return null;
    return items[Random.Range(0, items.Count)];
  }

  public ItemInfo GetRandomItemForHappiness(float happiness) {
    var items = new List<ItemInfo>();
    // At 25 or below no food qualifies. The treatments need happiness strictly above 75, unlike
    // the 75-or-more tests of the other pickers.
    if (happiness > 25)
      items = ItemsInfosByType[ItemType.Food].FindAll(info => happiness > ((FoodItemInfo) info).Happiness);
    items.AddRange(ItemsInfosByType[ItemType.Treatment].FindAll(info =>
      happiness > 75 && (((TreatmentItemInfo) info).TreatmentType == TreatmentType.FullHeal ||
                         ((TreatmentItemInfo) info).TreatmentType == TreatmentType.FullHappiness)));

    if (items.Count == 0) return null;
    return items[Random.Range(0, items.Count)];
  }

  public ItemInfo GetRandomSkin(SkinType skin) {
    var dataController = GameHandler.Instance.PetDataController;

    // Skips skins already equipped on the pet or not shown in the shop. Throws if no skin of this
    // skin type was loaded.
    var items = SkinItemsInfosByType[skin].FindAll(info => !dataController.IsSkinEquiped(info.ItemId) &&
                                                           info.MustDisplayOnShop());

    if (items.Count == 0) return null;
    return items[Random.Range(0, items.Count)];
  }

  public ItemInfo GetRandomDecoration(DecorationType decorationType) {
    var dataController = GameHandler.Instance.PetDataController;

    // A decoration counts only if no item with that id is currently equipped.
    var items = ItemsInfosByType[ItemType.Decoration].FindAll(info =>
      ((DecorationItemInfo) info).DecorationType == decorationType &&
      dataController.CountEquipedDecorations(info.ItemId) == 0 &&
      info.MustDisplayOnShop());

    if (items.Count == 0) return null;
    return items[Random.Range(0, items.Count)];
  }

  public ItemInfo GetRandomBackground() {
    var items = ItemsInfosByType[ItemType.Background].FindAll(info =>
      GameHandler.Instance.PetDataController.PetData.Background != info.ItemId &&
      info.MustDisplayOnShop());

    if (items.Count == 0) return null;
    return items[Random.Range(0, items.Count)];
  }

  public ItemInfo GetTreatmentForDisease(int disease) {
    // Maps disease codes 0, 1, 2 and 3 to the parasite, solitary, flue and virus removal
    // treatments. Any other code, or a missing treatment, gives null. The first matching treatment
    // is returned, not a random one.
    return (ItemInfo) ItemsInfosByType[ItemType.Treatment].FirstOrDefault(item => {
      var module = ((TreatmentItemInfo) item).TreatmentType;
      return disease == 0 && module == TreatmentType.RemoveParasiteDisease
             || disease == 2 && module == TreatmentType.RemoveFlueDisease
             || disease == 1 && module == TreatmentType.RemoveSolitaryDisease
             || disease == 3 && module == TreatmentType.RemoveVirusDisease;
    });
  }

  public ItemInfo GetRandomItemForDirtiness(float dirtiness) {
    var items = new List<ItemInfo>();
    // Only soaps whose DirtinessLoss is below the current dirtiness qualify, so a soap removing 30
    // is offered at dirtiness 31 but not at 30.
    items = ItemsInfosByType[ItemType.Treatment].FindAll(info =>
      ((TreatmentItemInfo) info).TreatmentType == TreatmentType.Soap &&
      dirtiness > ((TreatmentItemInfo) info).AdditionnalData.DirtinessLoss);

    if (items.Count == 0) return null;
    return items[Random.Range(0, items.Count)];
  }
}
