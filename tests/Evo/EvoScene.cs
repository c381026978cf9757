using System;
using System.Linq;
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
        NewAccount("evo-tests-" + Environment.ProcessId);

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
        GameHandlerAndMessageBoxes(breed);

        Make<PetGestures>();

        // The clip of every breed and evolution (the library keeps what it loaded before).
        PetClips(() => Prefab("Clip", typeof(GAFMovieClip)));
    }

    /// <summary>
    /// The main scene around the game handler's pet: the pet with its clip, the overlay's frost
    /// effect, the desire bubble, the tutorial dialogs and the scene's controller with its
    /// evolution particles and the daily gift and best-pet dialog prefabs. The controller is a
    /// prefab, returned: each copy of it opens the scene again.
    /// </summary>
    protected static GameObject OpenMainScene(GameObject dailyGift = null, GameObject bestPetDialog = null)
    {
        new GameObject("AudioManager") { tag = "AudioManager" }.AddComponent<Pelnerix.OMG.Audio.AudioManager>();
        var tutos = Inactive("Tutos").AddComponent<Tutos>();
        tutos.TutoPrefab = Wire(Prefab("TutoDialog").AddComponent<UiTutoController>());
        tutos.gameObject.SetActive(true);
        Make<ShopPackManager>();

        var overlay = Inactive("InGameUI").AddComponent<InGameUIController>();
        overlay.FrostEffect = Child(overlay.gameObject, "Frost").AddComponent<FrostEffect>();
        var pet = Inactive("Pet").AddComponent<Pet>();
        pet.InGameUiController = overlay;
        pet.PetAnimationHandler = Child(pet.gameObject, "Animation").AddComponent<PetAnimationHandler>();
        var desire = Inactive("Desire");
        Wire(desire.AddComponent<PetDesireManager>()).DesireParticleSystem = Child(desire, "Particles").AddComponent<ParticleSystem>();
        new GameObject("PetFxParent");
        var main = Prefab("MainScene").AddComponent<MainScene>();
        main.ShopWarning = Wire(Child(main.gameObject, "ShopWarning").AddComponent<ShopTimerWarning>());
        main.EvolutionParticleSystem = Prefab("EvolutionFx", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        main.CrossPromoSplashScreenPrfab = Prefab("CrossPromo");
        main.GiftGo = dailyGift;
        main.BeautyContestBestDialogPrefab = bestPetDialog;

        pet.gameObject.SetActive(true);
        desire.SetActive(true);
        Object.Instantiate(main.gameObject);
        return main.gameObject;
    }

    /// <summary>
    /// The gift list dialog prefab the game handler holds: its rows, list and retrieve button.
    /// </summary>
    protected static void GiftListPrefab()
    {
        var dialog = Wire(Prefab("GiftListDialog", typeof(Canvas)).AddComponent<GiftListDialog>());
        dialog.ItemPrefab = Wire(Prefab("GiftListItem").AddComponent<GiftListItem>());
        GameHandler.Instance.GiftListPrefab = dialog;
    }

    /// <summary>
    /// The clip of every breed and evolution with the bones the skins hang on, for the screens that
    /// show a pet (over MainSceneParts' plain clips).
    /// </summary>
    protected static void PetClipsWithBones()
    {
        PetClips(() =>
        {
            var clip = Prefab("PetClip", typeof(GAFMovieClip));
            foreach (SkinType skin in Enum.GetValues(typeof(SkinType)))
                Child(Child(Child(clip, AnimationResourceLibrary.GetClipInstanceNameBySkinType(skin)), "Part"), "Bone");
            return clip;
        });
    }

    /// <summary>
    /// Registers a clip that clip makes at the path of every breed and evolution.
    /// </summary>
    private static void PetClips(Func<GameObject> clip)
    {
        AnimationResourceLibrary.Instance.PetAnimations.Clear();
        for (int i = 0; i < 4; i++)
        {
            var petType = PetTypeManager.Instance.GetDrarovioType(i);
            foreach (var evolution in EvolutionManager.Instance.ToList())
                Resources.Register("flash/pets/" + petType.AnimName + "/" + petType.AnimName + "_" + evolution.AgeType.ToString().ToLower()
                    + (string.IsNullOrEmpty(evolution.AnimName) ? "" : "_" + evolution.AnimName), clip());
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
}
