using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using GAF.Core;
using Object = UnityEngine.Object;

/// <summary>
/// The engine's part for the evolution, incubator, collection and achievement tests: the start
/// scene's prefabs (settings, translations, item catalogue, mini-game library, achievements,
/// evolutions) built from their data in Resources, with their fields wired as the editor would.
/// Each test starts with a new account and an empty save folder.
/// </summary>
public abstract class EvoScene : EngineTest
{
    private static int _prefabs;

    protected EvoScene()
    {
        // One folder per test run: runs side by side must not share their saves.
        var saves = Path.Combine(Path.GetTempPath(), "evo-tests-" + Environment.ProcessId);
        if (Directory.Exists(saves))
            Directory.Delete(saves, true);
        Directory.CreateDirectory(saves);
        Application.persistentDataPath = saves;
        ConnectionType.Instance.Type = ConnectionType.CType.Offline;
        SaveManager.Instance.SaveEnabled = true;
        User.Instance.Reset();

        Make<TranslationBase>();
        Make<PetSettingsHandler>();

        var items = Inactive("ItemManager").AddComponent<ItemManager>();
        items.ItemList = ScriptableObject.CreateInstance<ItemList>();
        foreach (var entry in Json("ItemList")["ItemsInfosList"])
        {
            // Each entry is the item class of its type (FoodItemInfo for Food...), else ItemInfo.
            var type = typeof(ItemInfo).Assembly.GetType(entry.Value<string>("ItemType") + "ItemInfo") ?? typeof(ItemInfo);
            items.ItemList.ItemsInfosList.Add(Populate((ItemInfo)ScriptableObject.CreateInstance(type), entry));
        }
        items.gameObject.SetActive(true);

        var library = Inactive("MiniGameLibrary").AddComponent<MiniGameLibrary>();
        library.MiniGameList = ScriptableObject.CreateInstance<MiniGameList>();
        foreach (var entry in Json("MiniGames/MiniGameList")["MiniGameInfosList"])
            library.MiniGameList.MiniGameInfosList.Add(Populate(ScriptableObject.CreateInstance<MiniGame>(), entry));
        library.gameObject.SetActive(true);

        var achievements = Inactive("AchievementManager").AddComponent<AchievementManager>();
        achievements.AchievementsList = Populate(ScriptableObject.CreateInstance<AchievementsList>(), Json("Achievements"));
        achievements.AchievementView = AchievementView(achievements.gameObject);
        achievements.gameObject.SetActive(true);

        Make<EvolutionManager>();
    }

    /// <summary>
    /// The main scene's parts the screens use: the game handler with the player's pet of this
    /// breed, the message boxes, the pet's gesture switch, and the pet clips previews load.
    /// </summary>
    protected static void MainSceneParts(int breed = 0)
    {
        var handler = Inactive("GameHandler").AddComponent<GameHandler>();
        handler.GenericLoadingCanvas = Prefab("LoadingCanvas");
        handler.gameObject.SetActive(true);
        // A pet with no health: its life does not step while the screens are tested.
        handler.SetPetData(new PetData { Uid = "pet", Name = "Pet", DrarovioTypeId = breed });

        var boxes = Inactive("MessageBox2").AddComponent<MessageBox2>();
        var box = Wire(Prefab("MessageBox", typeof(Canvas)).AddComponent<UiMessageBoxController>());
        box.ButtonLayout = Child(box.gameObject, "Buttons", typeof(HorizontalLayoutGroup)).GetComponent<HorizontalLayoutGroup>();
        Child(box.Button.gameObject, "Label", typeof(Text));
        boxes.MessageBoxPrefab = box;
        boxes.gameObject.SetActive(true);

        Make<PetGestures>();

        // The clip of every breed and evolution (the library keeps what it loaded before).
        AnimationResourceLibrary.Instance.PetAnimations.Clear();
        for (int i = 0; i < 4; i++)
        {
            var petType = PetTypeManager.Instance.GetDrarovioType(i);
            foreach (var evolution in EvolutionManager.Instance.ToList())
            {
                var path = "flash/pets/" + petType.AnimName + "/" + petType.AnimName + "_" + evolution.AgeType.ToString().ToLower()
                    + (string.IsNullOrEmpty(evolution.AnimName) ? "" : "_" + evolution.AnimName);
                Resources.Register(path, Prefab("Clip", typeof(GAFMovieClip)));
            }
        }
    }

    /// <summary>
    /// The clip of every breed and evolution with the bones the skins hang on, for the screens that
    /// show a pet (over MainSceneParts' plain clips).
    /// </summary>
    protected static void PetClipsWithBones()
    {
        AnimationResourceLibrary.Instance.PetAnimations.Clear();
        for (int i = 0; i < 4; i++)
        {
            var petType = PetTypeManager.Instance.GetDrarovioType(i);
            foreach (var evolution in EvolutionManager.Instance.ToList())
            {
                var clip = Prefab("PetClip", typeof(GAFMovieClip));
                foreach (SkinType skin in Enum.GetValues(typeof(SkinType)))
                    Child(Child(Child(clip, AnimationResourceLibrary.GetClipInstanceNameBySkinType(skin)), "Part"), "Bone");
                Resources.Register("flash/pets/" + petType.AnimName + "/" + petType.AnimName + "_" + evolution.AgeType.ToString().ToLower()
                    + (string.IsNullOrEmpty(evolution.AnimName) ? "" : "_" + evolution.AnimName), clip);
            }
        }
    }

    /// <summary>
    /// Taps the button of the open message box that carries this text.
    /// </summary>
    protected static void Answer(string key)
    {
        var label = TranslationBase.Instance.GetTranslationFor(key);
        Object.FindObjectsOfType<UiMessageBoxController>()
            .SelectMany(b => b.ButtonLayout.GetComponentsInChildren<Button>())
            .Last(b => b.GetComponentInChildren<Text>().text == label)
            .onClick.Invoke();
    }

    /// <summary>
    /// The achievement card of the prefabs: description, stars, progress bar and text, animator.
    /// </summary>
    protected static AchievementView AchievementView(GameObject parent)
    {
        var go = Child(parent, "AchievementView", typeof(Animator), typeof(CanvasGroup));
        var view = Wire(go.AddComponent<AchievementView>());
        for (int i = 0; i < 3; i++)
            view.Stars.Add(Child(go, "Star" + i));
        return view;
    }

    protected static JObject Json(string resource)
    {
        return JObject.Parse(Resources.Load<TextAsset>(resource).text);
    }

    protected static T Populate<T>(T target, JToken data) where T : ScriptableObject
    {
        JsonConvert.PopulateObject(data.ToString(), target);
        return target;
    }

    /// <summary>
    /// A prefab: out of the scene, its scripts wake only in the copies Instantiate makes.
    /// </summary>
    protected static GameObject Prefab(string name, params Type[] components)
    {
        var go = new GameObject(name, typeof(RectTransform));
        Resources.Register("EvoTests/" + name + ++_prefabs, go);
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
    /// Gives each unset UI field of the component (image, text, button, toggle, slider, input,
    /// rect or plain object) a blank child of its own, as the prefab does.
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
            else if (type == typeof(Button) || type == typeof(Toggle))
                field.SetValue(component, Child(component.gameObject, field.Name, typeof(Image), type).GetComponent(type));
            else if (type == typeof(Image) || type == typeof(Text) || type == typeof(Slider) || type == typeof(InputField))
                field.SetValue(component, Child(component.gameObject, field.Name, type).GetComponent(type));
        }
        return component;
    }

    protected static List<string> MessageBoxTexts()
    {
        return Object.FindObjectsOfType<UiMessageBoxController>().Select(b => b.Message.text).ToList();
    }
}
