/*
 * Keeps the list of shop pack articles fetched from the shop API and maps each known store key to
 * its large, small and pet sprites. The key-to-sprite map is built lazily on first use, and its
 * keys decide which articles are requested. Fetched articles feed both the promo sprite picker and
 * the countdown to the next pack expiry. That countdown checks each article against the in-app
 * purchase store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.Pelnerix.Haapi.Swagger.Api;
using Com.Pelnerix.Haapi.Swagger.Model;
using UnityEngine;
using UnityEngine.Purchasing;
using Random = UnityEngine.Random;

public class ShopPackManager : MonoBehaviour {
  public static ShopPackManager Instance;
  private const string KeyBig = "Big";
  private const string KeySmall = "Small";
  private const string KeyPet = "Pet";

  public Sprite Pack01Big;
  public Sprite Pack01Small;
  public Sprite Pack01Pet;
  public Sprite Pack02Big;
  public Sprite Pack02Small;
  public Sprite Pack02Pet;
  public Sprite Pack03Big;
  public Sprite Pack03Small;
  public Sprite Pack03Pet;
  public Sprite Pack04Big;
  public Sprite Pack04Small;
  public Sprite Pack04Pet;
  public Sprite Pack05Big;
  public Sprite Pack05Small;
  public Sprite Pack05Pet;
  public Sprite Pack06Big;
  public Sprite Pack06Small;
  public Sprite Pack06Pet;
  public Sprite Pack07Big;
  public Sprite Pack07Small;
  public Sprite Pack07Pet;
  public Sprite Pack08Big;
  public Sprite Pack08Small;
  public Sprite Pack08Pet;
  public Sprite Pack09Big;
  public Sprite Pack09Small;
  public Sprite Pack09Pet;
  public Sprite NoPackSmall;

  private Dictionary<string, Dictionary<string, Sprite>> _helper;
  private bool _shopError;
  public List<ShopArticle> ShopArticles = new List<ShopArticle>();

  /// <summary>
  /// Later copies are destroyed immediately, with asset destruction allowed, so only the first
  /// manager survives scene loads.
  /// </summary>
  private void Awake() {
    if (Instance != null) {
      DestroyImmediate(gameObject, true);
      return;
    }

    Instance = this;
    DontDestroyOnLoad(gameObject);
  }

  /// <summary>
  /// Each store key holds one sprite per Big, Small and Pet key, and Sprite relies on all three
  /// being present.
  /// </summary>
  private void Initalize() {
    _helper = new Dictionary<string, Dictionary<string, Sprite>> {
      {
        "com.pelnerix.dofuspets.starterpack",
        new Dictionary<string, Sprite>
        {
          {KeyBig, Pack01Big},
          {KeySmall, Pack01Small},
          {KeyPet, Pack01Pet}
        }
      }, {
        "com.pelnerix.dofuspets.masterpack",
        new Dictionary<string, Sprite>
        {
          {KeyBig, Pack02Big},
          {KeySmall, Pack02Small},
          {KeyPet, Pack02Pet}
        }
      }, {
        "com.pelnerix.dofuspets.vacances",
        new Dictionary<string, Sprite>
        {
          {KeyBig, Pack03Big},
          {KeySmall, Pack03Small},
          {KeyPet, Pack03Pet}
        }
      }, {
        "com.pelnerix.dofuspets.wakfuseriepack",
        new Dictionary<string, Sprite>
        {
          {KeyBig, Pack04Big},
          {KeySmall, Pack04Small},
          {KeyPet, Pack04Pet}
        }
      }, {
        "com.pelnerix.dofuspets.ecaflippack",
        new Dictionary<string, Sprite>
        {
          {KeyBig, Pack05Big},
          {KeySmall, Pack05Small},
          {KeyPet, Pack05Pet}
        }
      }, {
        "com.pelnerix.dofuspets.enutrofpack",
        new Dictionary<string, Sprite>
        {
          {KeyBig, Pack06Big},
          {KeySmall, Pack06Small},
          {KeyPet, Pack06Pet}
        }
      }, {
        "com.pelnerix.dofuspets.halouinepack",
        new Dictionary<string, Sprite>
        {
          {KeyBig, Pack07Big},
          {KeySmall, Pack07Small},
          {KeyPet, Pack07Pet}
        }
      }, {
        "com.pelnerix.dofuspets.nowelpack",
        new Dictionary<string, Sprite>
        {
          {KeyBig, Pack08Big},
          {KeySmall, Pack08Small},
          {KeyPet, Pack08Pet}
        }
      }, {
        "com.pelnerix.dofuspets.ballotinpack",
        new Dictionary<string, Sprite>
        {
          {KeyBig, Pack09Big},
          {KeySmall, Pack09Small},
          {KeyPet, Pack09Pet}
        }
      }
    };
  }

  /// <summary>
  /// Sends one request per known key. Each success adds the first returned article unless an equal
  /// one is already listed, so the list fills as callbacks run, not by the time this method
  /// returns.
  /// </summary>
  public void FetchShopArticles() {
    ShopArticles.Clear();

    ShopKeys().ForEach(key =>
      PelnerixApi.Instance.GetArticleByKey(new List<string>{key})
        .OnSuccess(delegate(RShopApi<List<ShopArticle>> result) {
          // An empty result only logs a warning and adds nothing.
          var article = result.Data.FirstOrDefault();
          if (article == null) {
            Debug.LogWarning("No Haapi articles");
            return;
          }

          if (ShopArticles.Contains(article))
            return;

          ShopArticles.Add(article);
        }).OnError(delegate { LoadingErrorBox(); })
        .Call()
    );
  }

  /// <summary>
  /// Shows the error box once. _shopError is never cleared in this class, so later failures stay
  /// silent.
  /// </summary>
  private void LoadingErrorBox() {
    if (_shopError) return;
    _shopError = true;
    var box = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
    box.Message.text = TranslationBase.Instance.GetTranslationFor("LoadingError");
    box.SetDefaultButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("OK"));
    box.ScrollIn();
  }

  /// <summary>
  /// Returns the fewest seconds left among purchasable packs, or -1 when no pack has time left.
  /// Packs ending in 300 and 120 seconds give 120.
  /// </summary>
  public double GetShortestPackRemainingDuration() {
    var duration = -1d;
    foreach (var article in ShopArticles) {
      var product = Pelnerix.Purchasing.PelnerixIapButton.PelnerixIapButtonStoreManager.Instance.GetProduct(article.Key);
      // Articles with no matching store product, or one not available to purchase, are left out of
      // the countdown.
      if (product == null || !product.availableToPurchase) continue;
      // The starter pack runs for StarterDuration seconds from account creation, with elapsed
      // seconds truncated to an int. Other packs end at Enddate, and a missing Enddate gives 0,
      // which the next check skips.
      var articleDuration = article.Key != "com.pelnerix.dofuspets.starterpack"
        ? article.Enddate?.Subtract(DateTime.Now).TotalSeconds ?? 0
        : ShopArticlePack.StarterDuration - (int) (DateTime.Now - User.Instance.CreationDate).TotalSeconds;

      if (articleDuration <= 0d) continue;

      if (duration < 0 || duration > articleDuration) {
        duration = articleDuration;
      }
    }

    return duration;
  }

  /// <summary>
  /// Builds the sprite map on the first call, so it is safe to call before any sprite lookup.
  /// </summary>
  public List<string> ShopKeys() {
    if (_helper == null) Initalize();

    return _helper.Keys.ToList();
  }

  public Sprite RandomPromo() {
    if (_helper == null) Initalize();
    // With no fetched articles the fallback sprite is shown. An article whose key is not in the
    // map yields null.
    if (ShopArticles.Count == 0) return NoPackSmall;
    var article = ShopArticles[Random.Range(0, ShopArticles.Count)];
    return Sprite(article.Key, KeySmall);
  }

  public Sprite BigSprite(string shopKey) {
    return Sprite(shopKey, KeyBig);
  }

  public Sprite SmallSprite(string shopKey) {
    return Sprite(shopKey, KeySmall);
  }

  public Sprite PetSprite(string shopKey) {
    return Sprite(shopKey, KeyPet);
  }

  /// <summary>
  /// Returns null for an unknown store key. spriteKey must be one of the three key constants, or
  /// the inner lookup throws.
  /// </summary>
  private Sprite Sprite(string shopKey, string spriteKey) {
    if (_helper == null) Initalize();

    if (!_helper.ContainsKey(shopKey)) return null;
    return _helper[shopKey][spriteKey];
  }
}
