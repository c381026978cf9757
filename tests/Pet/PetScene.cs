using System;
using System.Linq;
using System.Reflection;
using GAF.Core;
using Pelnerix.OMG.Audio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The engine's part for the pet tests, on top of the start prefabs and main-scene parts (EggScene,
/// EvoScene): the main scene around the player's baby pet, wired as the scene holds it. The camera,
/// the pet (its collider on layer 8) with its clip and skin bones, the overlay, the sickness badge,
/// the droppings, the desire bubble, the room (four background layers, four decoration slots with
/// colliders on layer 12) and the bottom menu whose pet and customization panels share one item list.
/// </summary>
public abstract class PetScene : EggScene
{
    protected readonly Pet Pet;
    protected readonly PetDataController Data;
    protected readonly InGameUIController Overlay;
    protected readonly MenuPet MenuPet;
    protected readonly MenuCusto MenuCusto;
    protected readonly BackgroundManager Room;
    protected readonly PetDesireManager Desires;

    /// <summary>
    /// The pet's gauges as the test sets them before the scene wakes; with savedHoursAgo, the pet was
    /// saved on the device that long ago and the game starts offline on that save (LoadLocal).
    /// </summary>
    protected PetScene(float hungriness = 80, float happiness = 80, float energy = 80, float health = 100, double savedHoursAgo = 0)
    {
        UnityEngine.Random.InitState(8);
        MainSceneParts();
        var data = new PetData
        {
            Uid = "pet", Name = "Pet", StartDate = DateTime.Now.AddHours(-savedHoursAgo), SaveDate = DateTime.Now.AddHours(-savedHoursAgo),
            Hungriness = hungriness, Happiness = happiness, Energy = energy, Health = health
        };
        if (savedHoursAgo > 0)
        {
            Inventory.Instance.AddItem(201, 1);
            LocalSaveManager.SaveAccount(User.Instance.ToLocal());
            LocalSaveManager.SavePet(data.ToLocal());
            new LoadLocal(() => { }, () => { }).Start();
        }
        else
            GameHandler.Instance.SetPetData(data);
        Data = GameHandler.Instance.PetDataController;

        // The baby's clip with the bones skins hang on; the skin, dropping, sickness and gauge prefabs.
        var evolution = Data.CurrentLocalEvolution;
        var clip = AnimationResourceLibrary.Instance.GetPetAnimation(Data.PetType, evolution.AgeType, evolution.AnimName);
        foreach (var bone in new[] { "chapo", "masque", "objet" })
            Child(Child(Child(clip, bone), "Skin"), "Bone");
        AnimationResourceLibrary.Instance.SkinAnimations.Clear();
        foreach (var skin in ItemManager.Instance.SkinItemsInfosByType.Values.SelectMany(s => s))
            Resources.Register("flash/skins/" + skin.SkinType + "/" + skin.SkinName, Prefab(skin.SkinName, typeof(GAFBakedMovieClip)));
        AnimationResourceLibrary.Instance.PooAnimations.Clear();
        foreach (var poo in ItemManager.Instance.ItemsInfosByType[ItemType.Decoration].Cast<DecorationItemInfo>().Where(d => d.DecorationType == DecorationType.POO))
            Resources.Register("flash/poos/" + poo.PooAnimation, Prefab(poo.PooAnimation, typeof(GAFBakedMovieClip)));
        foreach (var effect in new[] { "pet_sick_cough", "pet_sick_flue", "pet_sick_virus", "pet_sick_solitary" })
            Resources.Register(effect, Prefab(effect, typeof(Animator)));
        var gauge = Prefab("Gauge");
        Child(gauge, "pb_evolution", typeof(Slider));
        Resources.Register("Prefabs/EvolutionGauges/btn_evolutionGaugeBg_" + Data.PetType.AnimName, gauge);

        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.transform.position = new Vector3(0f, 0f, -10f);
        camera.AddComponent<Camera>();
        // The sound manager prefab with the background parameter the room sets.
        var audio = Inactive("AudioManager");
        audio.tag = "AudioManager";
        typeof(AudioManager).GetField("m_parameterDefinitions", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(audio.AddComponent<AudioManager>(),
            new[] { new AudioParameterDefinition { link = AudioParameterLink.Background, name = "Background" } });
        audio.SetActive(true);

        var overlay = Inactive("InGameUI");
        overlay.AddComponent<CanvasGroup>();
        Overlay = overlay.AddComponent<InGameUIController>();
        Overlay.ImageConnected = Child(overlay, "ImageConnected", typeof(Image));
        Wire(Overlay);
        Child(Overlay.EvolutionFactorGameObject, "Text", typeof(Text));
        Overlay.FrostEffect = Child(overlay, "Frost").AddComponent<FrostEffect>();
        Overlay.FrostEffect.gameObject.SetActive(false);
        Overlay.UnequipHeadButton.onClick.AddListener(Overlay.UnEquipHeadSkin);
        Overlay.UnequipFaceButton.onClick.AddListener(Overlay.UnEquipFaceSkin);
        Overlay.UnequipAccessoryButton.onClick.AddListener(Overlay.UnEquipAccessorySkin);

        var pet = Inactive("Pet");
        pet.layer = 8;
        pet.AddComponent<BoxCollider2D>().size = new Vector2(2f, 2f);
        Pet = pet.AddComponent<Pet>();
        Pet.InGameUiController = Overlay;
        Pet.PetAnimationHandler = Child(pet, "Animation").AddComponent<PetAnimationHandler>();

        var sickness = Inactive("Sickness");
        Wire(sickness.AddComponent<SicknessStatus>());
        var poos = Inactive("Poos");
        poos.AddComponent<PooManager>().PooPrefab = Prefab("Poo").AddComponent<Poo>();

        var desire = Inactive("Desire");
        Desires = Wire(desire.AddComponent<PetDesireManager>());
        Desires.DesireParticleSystem = Child(desire, "Particles").AddComponent<ParticleSystem>();

        var room = Inactive("Background");
        Room = room.AddComponent<BackgroundManager>();
        for (int i = 0; i < 4; i++)
            Room.Backgrounds.Add(new BackgroundManager.BackgroundInfo { Background = Child(room, "Layer" + i).AddComponent<SpriteRenderer>() });
        Room.BottomLeftDecoration = Slot(room, DecorationPositionType.BottomLeft, -2f, -3f);
        Room.BottomRightDecoration = Slot(room, DecorationPositionType.BottomRight, 2f, -3f);
        Room.TopLeftDecoration = Slot(room, DecorationPositionType.TopLeft, -2f, 3f);
        Room.TopRightDecoration = Slot(room, DecorationPositionType.TopRight, 2f, 3f);
        Room.BottomLeftDecorationDeleteButton = DeletePin(room);
        Room.BottomRightDecorationDeleteButton = DeletePin(room);
        Room.TopLeftDecorationDeleteButton = DeletePin(room);
        Room.TopRightDecorationDeleteButton = DeletePin(room);

        var menu = Inactive("Menu");
        menu.AddComponent<Canvas>();
        menu.AddComponent<MenuDialog>();
        var list = Child(menu, "List", typeof(CanvasGroup)).AddComponent<MenuList>();
        list.ScrollList = Child(list.gameObject, "Scroll", typeof(CanvasGroup), typeof(ScrollRect)).GetComponent<CanvasGroup>();
        list.List = (RectTransform)Child(list.ScrollList.gameObject, "Content").transform;
        list.ItemPrefab = Wire(Prefab("Cell").AddComponent<MenuListItem>());
        Wire(list);
        MenuPet = Wire(Child(menu, "MenuPet").AddComponent<MenuPet>());
        MenuPet.List = list;
        MenuCusto = Wire(Child(menu, "MenuCusto").AddComponent<MenuCusto>());
        MenuCusto.List = list;
        foreach (var tab in new[] { MenuPet.BtnFood, MenuPet.BtnTreatment, MenuCusto.BtnHat, MenuCusto.BtnMask, MenuCusto.BtnAccessory, MenuCusto.BtnDeco, MenuCusto.BtnBg })
            tab.gameObject.AddComponent<SelectionButton>();

        // Woken in the scene's order: what a later Awake reads is there first.
        foreach (var root in new[] { overlay, pet, sickness, poos, desire, room, menu })
            root.SetActive(true);
        FrameDriver.Step();
    }

    private static Decoration Slot(GameObject room, DecorationPositionType position, float x, float y)
    {
        var go = Child(room, position.ToString(), typeof(BoxCollider2D));
        go.layer = 12;
        go.transform.position = new Vector3(x, y, 0f);
        go.GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
        var slot = go.AddComponent<Decoration>();
        slot.DecorationPositionType = position;
        slot.SpriteRenderer = Child(go, "Sprite").AddComponent<SpriteRenderer>();
        return slot;
    }

    private static GameObject DeletePin(GameObject room)
    {
        var pin = Child(room, "DeletePin");
        Child(pin, "Button", typeof(Image), typeof(Button));
        return pin;
    }

    protected static ItemInfo Item(int itemId)
    {
        return ItemManager.Instance.ItemsInfos[itemId];
    }

    /// <summary>
    /// The player pulls the item's cell of the open list up out of the list and lets go over this
    /// point of the world.
    /// </summary>
    protected static void Drop(int itemId, Vector3 world)
    {
        var cell = Object.FindObjectsOfType<MenuListItem>().Single(c => c.Item.ItemId == itemId);
        Vector2 screen = Camera.main.WorldToScreenPoint(world);
        cell.OnBeginDrag(new PointerEventData(null) { position = Camera.main.WorldToScreenPoint(cell.transform.position), delta = new Vector2(1f, 12f) });
        cell.OnDrag(new PointerEventData(null) { position = screen });
        cell.OnEndDrag(new PointerEventData(null) { position = screen });
    }

    /// <summary>
    /// A drop on the pet.
    /// </summary>
    protected void Give(int itemId)
    {
        Drop(itemId, Pet.transform.position);
    }

    /// <summary>
    /// The pet as last saved on the device.
    /// </summary>
    protected static PetData SavedPet()
    {
        var saved = new PetData();
        saved.FromLocal(LocalSaveManager.LoadPet());
        return saved;
    }

    /// <summary>
    /// The quantity of the item in the account last saved on the device.
    /// </summary>
    protected static int SavedQuantity(int itemId)
    {
        return LocalSaveManager.LoadAccount().Items.Where(i => i.Id == itemId).Sum(i => i.Quantity);
    }
}
