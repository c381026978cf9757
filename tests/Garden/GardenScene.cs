using System;
using System.Linq;
using GAF.Core;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The engine's part for the garden, gift and daily gift tests: the main scene's parts (through
/// the evolution tests' scene), the ad manager, pet clips with their skin bones, the gift list
/// dialog prefab the game handler holds, and a priced item catalogue (the loot draws by price).
/// </summary>
public abstract class GardenScene : EvoScene
{
    protected const int Kama = 2006, Gem = 2026, Cheap = 201, Middle = 202, Dear = 203, Soap = 301;

    protected GardenScene()
    {
        Inventory.Instance.Initialize(new System.Collections.Generic.List<SerializedItem>());
        MainSceneParts();
        Make<AdManager>();

        // The pet clips the garden shows, with the bones the skins hang on.
        PetClipsWithBones();

        // The item catalogue asset, priced: 10 and 30 kamas, and 1 gem (weighs 40 kamas).
        Object.DestroyImmediate(ItemManager.Instance.gameObject);
        var items = Inactive("ItemManager").AddComponent<ItemManager>();
        items.ItemList = ScriptableObject.CreateInstance<ItemList>();
        items.ItemList.ItemsInfosList.AddRange(new ItemInfo[]
        {
            Info<KamasPackItemInfo>(Kama, ItemType.KamasPack, i => { i.KamasQuantity = 1; i.AutoConsumeItem = true; }),
            Info<GemsPackItemInfo>(Gem, ItemType.GemsPack, i => { i.GemsQuantity = 1; i.AutoConsumeItem = true; }),
            Info<FoodItemInfo>(Cheap, ItemType.Food, i => { i.SoftPrice = 10; i.Satiety = 10; }),
            Info<FoodItemInfo>(Middle, ItemType.Food, i => { i.SoftPrice = 30; i.Satiety = 10; }),
            Info<FoodItemInfo>(Dear, ItemType.Food, i => { i.HardPrice = 1; i.Satiety = 10; }),
            Info<TreatmentItemInfo>(Soap, ItemType.Treatment, i => { i.SoftPrice = 20; i.TreatmentType = TreatmentType.Soap; }),
            Info<SkinItemInfo>(401, ItemType.Skin, i => i.GardenMissionExclusive = true),
            Info<DecorationItemInfo>(501, ItemType.Decoration, i => i.GardenMissionExclusive = true)
        });
        items.gameObject.SetActive(true);

        GiftListPrefab();
    }

    private static T Info<T>(int id, ItemType type, Action<T> set) where T : ItemInfo
    {
        var item = ScriptableObject.CreateInstance<T>();
        item.ItemId = id;
        item.ItemType = type;
        item.Name = type + " " + id;
        set(item);
        return item;
    }

    /// <summary>
    /// The garden screen: planet, stars, the pet list, the pet with its mission ring (one button
    /// per mission type, timers, gift, slot purchase) and the two tabs.
    /// </summary>
    protected static GardenDialog OpenGarden()
    {
        var root = Inactive("Garden");
        var dialog = root.AddComponent<GardenDialog>();
        dialog.Planet = Wire(Child(root, "Planet").AddComponent<GardenPlanet>());
        dialog.Stars = Child(root, "Stars").AddComponent<GAFBakedMovieClip>();

        var list = Wire(Child(root, "List", typeof(CanvasGroup)).AddComponent<GardenList>());
        var scroll = Child(list.gameObject, "Scroll", typeof(CanvasGroup), typeof(ScrollRect));
        list.ScrollList = scroll.GetComponent<CanvasGroup>();
        list.List = (RectTransform)Child(scroll, "Content").transform;
        list.ItemPrefab = Wire(Prefab("GardenListItem").AddComponent<GardenListItem>());
        dialog.List = list;

        var pet = Child(root, "Pet").AddComponent<GardenPetHandler>();
        pet.PetName = Child(pet.gameObject, "Name", typeof(Text)).GetComponent<Text>();
        pet.Pet = Child(pet.gameObject, "Anim").AddComponent<PetAnimation>();
        var mru = Child(pet.gameObject, "Mru").AddComponent<GardenMru>();
        mru.Circle = Child(mru.gameObject, "Circle");
        mru.Actions = Child(mru.gameObject, "Actions");
        foreach (GardenMissionType type in Enum.GetValues(typeof(GardenMissionType)))
        {
            var button = Child(mru.Actions, type.ToString(), typeof(Image), typeof(Button)).AddComponent<GardenMissionButton>();
            button.Type = type;
            button.Bundle = Child(button.gameObject, "Bundle", typeof(Image)).GetComponent<Image>();
        }
        mru.Timers = Wire(Child(mru.gameObject, "Timers").AddComponent<GardenTimer>());
        mru.Gift = Wire(Child(mru.gameObject, "Gift").AddComponent<GardenGift>());
        mru.Buy = Wire(Child(mru.gameObject, "Buy").AddComponent<GardenBuy>());
        pet.Mru = mru;
        dialog.Pet = pet;

        var menu = Child(root, "Menu").AddComponent<GardenMenu>();
        menu.BtnGarden = Child(menu.gameObject, "Garden", typeof(Image), typeof(Button), typeof(SelectionButton)).GetComponent<Button>();
        menu.BtnActions = Child(menu.gameObject, "Actions", typeof(Image), typeof(Button), typeof(SelectionButton)).GetComponent<Button>();
        root.SetActive(true);
        return dialog;
    }

    protected static GardenListItem[] Listed(GardenDialog dialog)
    {
        return dialog.List.List.GetComponentsInChildren<GardenListItem>();
    }

    /// <summary>
    /// Taps a pet of the list (a tap, not a drag) and waits for the planet to turn to it.
    /// </summary>
    protected static void Select(GardenDialog dialog, string uid)
    {
        var item = Listed(dialog).Single(i => i.Pet.Uid == uid);
        item.OnPointerDown(null);
        item.OnPointerUp(null);
        FrameDriver.Run(40);
    }

    protected static void Tab(GardenDialog dialog, bool actions)
    {
        var menu = dialog.GetComponentInChildren<GardenMenu>();
        (actions ? menu.BtnActions : menu.BtnGarden).onClick.Invoke();
    }

    /// <summary>
    /// A pet hatched from the incubator, as the server's garden holds it.
    /// </summary>
    protected static string HatchedPet(EvoServer server, string name, int breed, int type)
    {
        var uid = ServerStandIn.State.NewUid();
        var born = DateTime.Now.ToString("o");
        lock (server.Shop.Stub.State)
            server.Shop.Stub.State.GardenPets.Add(new JObject
            {
                ["uid"] = uid, ["account"] = server.Player, ["date"] = born,
                ["creation"] = new JObject { ["name"] = name, ["breed"] = breed, ["birthDate"] = born },
                ["customization"] = new JObject(),
                ["evolution"] = new JObject { ["age"] = (int)AgeType.GARDEN, ["type"] = type }
            });
        return uid;
    }

    protected static JObject MissionOnServer(EvoServer server, string pet)
    {
        return server.Of(s => s.GardenMissions).SingleOrDefault(m => (string)m["pet"] == pet);
    }

    protected static void RefreshMissions()
    {
        var done = false;
        GardenMissionManager.Instance.Refresh(() => done = true);
        WaitFor(() => done);
    }
}
