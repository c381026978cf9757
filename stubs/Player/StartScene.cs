// Stand-in for the Unity engine's part of the first scene, Scenes/Start: its objects with their fields wired, and the assets it loads (placeholders, or the data in src/Resources). Not the real engine or scene (see README.md).
using System;
using GAF.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Pelnerix.OMG.Audio;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class StartScene
{
    public const string Name = "Scenes/Start";

    /// <summary>
    /// Registers the assets, opens Scenes/Start and wakes its objects, as Unity does on launch.
    /// The scene's first frame is left to the caller.
    /// </summary>
    public static StartSceneHandler Open()
    {
        RegisterAssets();
        SceneManager.LoadScene(Name);
        FrameDriver.Step();

        var camera = Inactive("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>().orthographicSize = 5f;

        var background = Inactive("Background");
        background.AddComponent<SpriteRenderer>();
        var bg1 = new GameObject("BG1");
        bg1.transform.SetParent(background.transform);
        var backgroundController = background.AddComponent<StartBackgroundController>();
        backgroundController.Background = background;

        var clouds = Inactive("Clouds");
        var cloudController = clouds.AddComponent<StartCloudController>();
        cloudController.CloudFront01 = Cloud(clouds, "CloudFront01");
        cloudController.CloudFront02 = Cloud(clouds, "CloudFront02");
        cloudController.CloudBack01 = Cloud(clouds, "CloudBack01");
        cloudController.CloudBack02 = Cloud(clouds, "CloudBack02");
        cloudController.CloudBack03 = Cloud(clouds, "CloudBack03");

        var ui = Inactive("UI", typeof(RectTransform));
        ui.AddComponent<Canvas>();
        var uiController = ui.AddComponent<StartUiController>();
        var progress = new GameObject("Progress", typeof(RectTransform));
        progress.transform.SetParent(ui.transform);

        var handlerObject = Inactive("StartSceneHandler");
        var handler = handlerObject.AddComponent<StartSceneHandler>();
        handler.UiController = uiController;
        handler.BackgroundController = backgroundController;
        handler.CloudController = cloudController;
        handler.BG1 = bg1.transform;
        handler.UIRoot = (RectTransform) ui.transform;
        handler.ProgressRoot = (RectTransform) progress.transform;

        foreach (var root in new[] { camera, background, clouds, ui, handlerObject })
        {
            root.SetActive(true);
        }
        return handler;
    }

    private static GameObject Inactive(string name, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.SetActive(false);
        return go;
    }

    private static GameObject Cloud(GameObject parent, string name)
    {
        var cloud = new GameObject(name);
        cloud.transform.SetParent(parent.transform);
        cloud.AddComponent<SpriteRenderer>();
        return cloud;
    }

    /// <summary>
    /// The clips the scene spawns and each prefab that StartSceneHandler.LoadInitializer loads,
    /// carrying the component it is for with the data its Awake reads.
    /// </summary>
    public static void RegisterAssets()
    {
        foreach (var clip in new[] { "etoile", "logo_apparition", "egg_loading_tourni", "egg_loading_loader" })
        {
            Asset("flash/ui/" + clip).AddComponent<GAFBakedMovieClip>();
        }

        Asset("Prefabs/PetSettings").AddComponent<PetSettingsHandler>();

        var audio = Asset("Prefabs/AudioManager");
        audio.tag = "AudioManager";
        audio.AddComponent<AudioManager>();

        var miniGames = ScriptableObject.CreateInstance<MiniGameList>();
        foreach (var entry in Json("MiniGames/MiniGameList")["MiniGameInfosList"])
        {
            miniGames.MiniGameInfosList.Add(Populate(ScriptableObject.CreateInstance<MiniGame>(), entry));
        }
        Asset("Prefabs/MiniGameLibrary").AddComponent<MiniGameLibrary>().MiniGameList = miniGames;

        var achievements = Asset("Prefabs/AchievementManager");
        var achievementManager = achievements.AddComponent<AchievementManager>();
        achievementManager.AchievementsList = Populate(ScriptableObject.CreateInstance<AchievementsList>(), Json("Achievements"));
        achievementManager.AchievementView = Child(achievements, "AchievementView").AddComponent<AchievementView>();

        Asset("Prefabs/CommonResources").AddComponent<CommonResources>();
        Asset("Prefabs/EvolutionManager").AddComponent<EvolutionManager>();
        // FacebookManager is a static helper, not a component: its prefab carries nothing of ours.
        Asset("Prefabs/FacebookManager");

        var gameHandler = Asset("Prefabs/GameHandler").AddComponent<GameHandler>();
        gameHandler.GenericLoadingCanvas = Asset("Player/GenericLoadingCanvas");

        var items = ScriptableObject.CreateInstance<ItemList>();
        foreach (var entry in Json("ItemList")["ItemsInfosList"])
        {
            // Each entry is the item class of its type (FoodItemInfo for Food...), else ItemInfo.
            var type = typeof(ItemInfo).Assembly.GetType(entry.Value<string>("ItemType") + "ItemInfo") ?? typeof(ItemInfo);
            items.ItemsInfosList.Add(Populate((ItemInfo) ScriptableObject.CreateInstance(type), entry));
        }
        Asset("Prefabs/ItemManager").AddComponent<ItemManager>().ItemList = items;

        var messageBox2 = Asset("Prefabs/MessageBox2").AddComponent<MessageBox2>();
        messageBox2.MessageBoxPrefab = MessageBox("Player/MessageBox", "");
        messageBox2.OtpTimeFailed = MessageBox("Player/MessageBoxOtpTimeFailed", "ErrorOtpTimeFailed");

        Asset("Prefabs/Reporter").AddComponent<Reporter>();
        Asset("Prefabs/ScreenFader").AddComponent<ScreenFader>();
        Asset("Prefabs/TranslationBase").AddComponent<TranslationBase>();
        Asset("Prefabs/Tutos").AddComponent<Tutos>();
        Asset("Prefabs/ShopPackManager").AddComponent<ShopPackManager>();
    }

    /// <summary>
    /// The box MessageBox2 instantiates: a canvas whose scroll panel holds the message, the input
    /// rows and the button row, with the button and input row prefabs it copies into them.
    /// </summary>
    private static UiMessageBoxController MessageBox(string path, string message)
    {
        var root = Asset(path, typeof(RectTransform));
        root.AddComponent<Canvas>();
        var box = root.AddComponent<UiMessageBoxController>();
        var panel = Child(root, "ScrollPanel");
        box.ScrollPanel = (RectTransform) panel.transform;
        box.Message = Child(panel, "Message").AddComponent<Text>();
        box.Message.text = message;
        box.InputLayout = Child(panel, "Inputs").AddComponent<VerticalLayoutGroup>();
        box.ButtonLayout = Child(panel, "Buttons").AddComponent<HorizontalLayoutGroup>();

        var button = Asset(path + "Button", typeof(RectTransform));
        button.AddComponent<Image>();
        box.Button = button.AddComponent<Button>();
        Child(button, "Text").AddComponent<Text>();

        var input = Asset(path + "Input", typeof(RectTransform));
        box.InputText = input.AddComponent<MessageBoxInputLayout>();
        box.InputText.InputField = Child(input, "InputField").AddComponent<InputField>();
        box.InputText.Message = Child(input, "Message").AddComponent<Text>();
        box.InputText.PlaceHolder = Child(input, "PlaceHolder").AddComponent<Text>();
        return box;
    }

    /// <summary>
    /// A prefab: registered first, so the components added to it stay asleep until it is copied.
    /// </summary>
    private static GameObject Asset(string path, params Type[] components)
    {
        var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1), components);
        Resources.Register(path, go);
        return go;
    }

    private static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name, typeof(RectTransform));
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    private static JObject Json(string resource)
    {
        return JObject.Parse(Resources.Load<TextAsset>(resource).text);
    }

    private static T Populate<T>(T target, JToken data) where T : ScriptableObject
    {
        JsonConvert.PopulateObject(data.ToString(), target);
        return target;
    }
}
