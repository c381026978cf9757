using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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

    private static int _prefabs;

    protected ShopScene()
    {
        var saves = Path.Combine(Path.GetTempPath(), "shop-tests");
        if (Directory.Exists(saves))
            Directory.Delete(saves, true);
        Directory.CreateDirectory(saves);
        Application.persistentDataPath = saves;
        ConnectionType.Instance.Type = ConnectionType.CType.Offline;
        // A save that an earlier test left in flight may come back refused (401): the game then
        // turns saving off, as for an expired session.
        SaveManager.Instance.SaveEnabled = true;
        User.Instance.Reset();
        Inventory.Instance.Initialize(new List<SerializedItem>());

        Make<TranslationBase>();
        Make<PetSettingsHandler>();
        Make<CommonResources>();

        var handler = Inactive("GameHandler").AddComponent<GameHandler>();
        handler.GenericLoadingCanvas = Prefab("LoadingCanvas");
        handler.gameObject.SetActive(true);
        // A pet with no health: its life does not step while the shop is tested.
        handler.SetPetData(new PetData { Uid = "pet", Name = "Pet" });

        var boxes = Inactive("MessageBox2").AddComponent<MessageBox2>();
        var box = Wire(Prefab("MessageBox", typeof(Canvas)).AddComponent<UiMessageBoxController>());
        box.ButtonLayout = Child(box.gameObject, "Buttons", typeof(HorizontalLayoutGroup)).GetComponent<HorizontalLayoutGroup>();
        Child(box.Button.gameObject, "Label", typeof(Text));
        boxes.MessageBoxPrefab = box;
        boxes.gameObject.SetActive(true);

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

    protected static List<string> MessageBoxTexts()
    {
        return Object.FindObjectsOfType<UiMessageBoxController>().Select(b => b.Message.text).ToList();
    }

    protected static string Translated(string key)
    {
        return TranslationBase.Instance.GetTranslationFor(key);
    }

    /// <summary>
    /// A prefab: out of the scene, its scripts wake only in the copies Instantiate makes.
    /// </summary>
    protected static GameObject Prefab(string name, params Type[] components)
    {
        var go = new GameObject(name, typeof(RectTransform));
        Resources.Register("ShopTests/" + name + ++_prefabs, go);
        foreach (var type in components)
            go.AddComponent(type);
        return go;
    }

    /// <summary>
    /// A scene object that wakes once activated, after its fields are wired.
    /// </summary>
    protected static GameObject Inactive(string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.SetActive(false);
        return go;
    }

    protected static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        foreach (var type in components)
            go.AddComponent(type);
        return go;
    }

    /// <summary>
    /// Gives each unset UI field of the component (image, text, button, rect or plain object) a blank
    /// child of its own, as the prefab does.
    /// </summary>
    protected static T Wire<T>(T component) where T : Component
    {
        foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (!ReferenceEquals(field.GetValue(component), null))
                continue;
            var type = field.FieldType;
            if (type == typeof(GameObject))
                field.SetValue(component, Child(component.gameObject, field.Name));
            else if (type == typeof(RectTransform))
                field.SetValue(component, Child(component.gameObject, field.Name).transform);
            else if (type == typeof(Button))
                field.SetValue(component, Child(component.gameObject, field.Name, typeof(Image), typeof(Button)).GetComponent<Button>());
            else if (type == typeof(Image) || type == typeof(Text))
                field.SetValue(component, Child(component.gameObject, field.Name, type).GetComponent(type));
        }
        return component;
    }
}
