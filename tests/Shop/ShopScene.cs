using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Pelnerix.Purchasing;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The engine's part for the shop tests: the objects the main scene and the shop prefabs hold (the
/// game handler, translations, message boxes, the pet and its menu, the item catalogue), with their
/// fields wired as the editor would. Each test starts with a new account and an empty save folder.
/// </summary>
public abstract class ShopScene : EngineTest
{
    /// <summary>
    /// The item list's article: the shop's own ShopArticle, in a namespace named after the product.
    /// </summary>
    protected static readonly Type ItemArticleType = typeof(BaseShopArticle).Assembly.GetTypes()
        .Single(t => t.BaseType == typeof(BaseShopArticle) && t.Namespace != null);

    protected ShopScene()
    {
        NewAccount("shop-tests");
        Inventory.Instance.Initialize(new List<SerializedItem>());

        Make<TranslationBase>();
        Make<PetSettingsHandler>();
        Make<CommonResources>();

        GameHandlerAndMessageBoxes();

        // The main scene's pet behind the shop, with its bottom menu (kept asleep: only its list is
        // used). The pet wakes to take its place, then is hidden.
        var hud = Inactive("Hud");
        var ui = hud.AddComponent<InGameUIController>();
        ui.Menu = hud.AddComponent<MenuMain>();
        ui.Menu.MenuList = Child(hud, "MenuList").AddComponent<MenuList>();
        var pet = Inactive("Pet").AddComponent<Pet>();
        pet.InGameUiController = ui;
        pet.gameObject.SetActive(true);
        pet.gameObject.SetActive(false);
    }

    /// <summary>
    /// The item catalogue asset the ItemManager prefab holds.
    /// </summary>
    protected static void Catalogue(params ItemInfo[] items)
    {
        var manager = Inactive("ItemManager").AddComponent<ItemManager>();
        manager.ItemList = ScriptableObject.CreateInstance<ItemList>();
        manager.ItemList.ItemsInfosList.AddRange(items);
        manager.gameObject.SetActive(true);
    }

    protected static T Item<T>(int id, ItemType type, int soft = 0, int hard = 0, int max = 0) where T : ItemInfo
    {
        var item = ScriptableObject.CreateInstance<T>();
        item.ItemId = id;
        item.ItemType = type;
        item.Name = typeof(T).Name + id;
        item.SoftPrice = soft;
        item.HardPrice = hard;
        item.MaxQuantity = max;
        return item;
    }

    /// <summary>
    /// The app's start initialises the store with the catalogue's products (here again at each test).
    /// </summary>
    protected static void OpenStore()
    {
        var store = PelnerixIapButton.PelnerixIapButtonStoreManager.Instance;
        store.Controller = null;
        store.Initialize(() => { });
    }

    /// <summary>
    /// An article list of the shop dialog, with its header and the two prefabs it copies.
    /// </summary>
    protected static ShopArticleList ArticleList(Type articleType, Type selectedType)
    {
        var root = Inactive("PanelArticles");
        var list = root.AddComponent<ShopArticleList>();
        list.ArticleScroll = Child(root, "Scroll", typeof(ScrollRect)).GetComponent<ScrollRect>();
        list.ArticleList = (RectTransform)Child(list.ArticleScroll.gameObject, "Content").transform;
        list.Header = Wire(Child(root, "Header").AddComponent<ShopHeader>());
        list.ArticlePrefab = (BaseShopArticle)Wire(Prefab("Article").AddComponent(articleType));
        var selected = (BaseShopArticleSelected)Wire(Prefab("ArticleSelected").AddComponent(selectedType));
        selected.BuyAnimPrefab = Wire(Prefab("BuyAnim").AddComponent<ShopArticleBuyAnimation>());
        list.ArticleSelectedPrefab = selected;
        root.SetActive(true);
        return list;
    }

    /// <summary>
    /// Taps the item's article and waits for its highlight card (the one with the buy button).
    /// </summary>
    protected static BaseShopArticleSelected Highlight(ShopArticleList list, ItemInfo item)
    {
        list.ArticleList.GetComponentsInChildren<BaseShopArticle>().Single(a => a.Item == item).OnPointerClick(null);
        BaseShopArticleSelected card = null;
        FrameDriver.RunUntil(() => (card = Object.FindObjectsOfType<BaseShopArticleSelected>().FirstOrDefault(c => c.Item == item)) != null, 30);
        return card;
    }

    protected static void Click(Button button)
    {
        button.OnPointerClick(null);
    }

    protected static string Translated(string key)
    {
        return TranslationBase.Instance.GetTranslationFor(key);
    }
}
