/*
 * Plays the first-launch tutorial through its dialogs with synthetic taps, drags and key presses.
 * TutorialParts sets up the main scene's parts, an audio manager, a main camera, the message box's
 * text input and the persistent Tutos with its dialog prefab. OpenTutorial adds the egg clips, the
 * gauges and the panels, prefabs and particle systems the handler refers to, then activates the
 * scene. Say waits for a dialog, taps it twice and returns its text, and WalkToTheGift chains
 * those calls with the player's actions up to the closing gift. The tests cover the full run
 * ending with the pet on the server, a session lost at creation, skipping with the back key, and
 * the gauge tutorials shown once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GAF.Core;
using Pelnerix.OMG.Audio;
using TouchScript.Gestures;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class TutorialTests : EggScene
{
    /// <summary>
    /// The persistent tutorial dialogs (Tutos) with their dialog prefab, as the start scene loads
    /// them, over the main scene's parts and the audio manager.
    /// </summary>
    private static void TutorialParts()
    {
        MainSceneParts();
        PetClipsWithBones();
        new GameObject("AudioManager") { tag = "AudioManager" }.AddComponent<AudioManager>();
        var camera = new GameObject("Camera") { tag = "MainCamera" };
        // GiveToPet turns world positions into screen points through Camera.main, which this
        // tagged camera provides. It sits at z -10 to look at the scene from in front.
        camera.transform.position = new Vector3(0f, 0f, -10f);
        camera.AddComponent<Camera>();

        // The message box's text input, which the pet's name box uses.
        var box = MessageBox2.Instance.MessageBoxPrefab;
        box.InputLayout = Child(box.gameObject, "Inputs", typeof(VerticalLayoutGroup)).GetComponent<VerticalLayoutGroup>();
        box.InputText = Wire(Prefab("Input").AddComponent<MessageBoxInputLayout>());

        // Built inactive and activated only after TutoPrefab is set, so its wake-up already sees
        // the prefab.
        var tutos = Inactive("Tutos").AddComponent<Tutos>();
        tutos.TutoPrefab = Wire(Prefab("TutoDialog").AddComponent<UiTutoController>());
        tutos.gameObject.SetActive(true);
    }

    /// <summary>
    /// The tutorial scene: its handler with the eggs' container, the hidden shop, money, menu and
    /// gauge panels, the hand, the particle systems and the prefabs it copies; the egg clips and the
    /// evolution gauges it loads.
    /// </summary>
    private static TutorialSceneHandler OpenTutorial()
    {
        TutorialParts();
        // Emptied first. Each of the three names below then registers an egg clip and an evolution
        // gauge under the resource paths the scene loads.
        AnimationResourceLibrary.Instance.EggAnimations.Clear();
        foreach (var anim in new[] { "tofu", "chacha", "boune" })
        {
            Resources.Register("flash/eggs/" + anim + "_egg", Prefab("Egg", typeof(GAFBakedMovieClip)));
            var gauge = Prefab("Gauge", typeof(Image), typeof(Button));
            // The gauge prefab needs the nested Back/pb_evolution slider.
            Child(Child(gauge, "Back"), "pb_evolution", typeof(Slider));
            Resources.Register("Prefabs/EvolutionGauges/btn_evolutionGaugeBg_" + anim, gauge);
        }

        var root = Inactive("Tutorial");
        var handler = root.AddComponent<TutorialSceneHandler>();
        handler.EggContainer = Child(root, "Eggs");
        handler.Giftcontainer = Child(root, "GiftContainer");
        handler.EvolutionPanel = (RectTransform)Child(root, "Evolution").transform;
        handler.HandController = Wire(Child(root, "Hands").AddComponent<TutorialHandController>());
        // Starts hidden. WalkToTheGift waits until the hand shows it before tapping the egg.
        handler.HandController.HandEgg.SetActive(false);

        // The CanvasGroup and GraphicRaycaster let the test see the shop's state: the raycaster is
        // enabled while the shop is open and disabled once the soap is bought.
        var shop = Child(root, "Shop", typeof(CanvasGroup), typeof(GraphicRaycaster));
        handler.CanvasShop = shop.AddComponent<TutoShop>();
        handler.CanvasShop.Article = Wire(Child(shop, "Article").AddComponent<TutoArticle>());
        Make<ShopPackManager>();
        var menu = Child(shop, "Menu");
        var menuController = menu.AddComponent<ShopMenuController>();
        menuController.MenuCusto = Wire(Child(menu, "Custo").AddComponent<ShopMenuCusto>());
        menuController.MenuMoney = Wire(Child(menu, "Money").AddComponent<ShopMenuMoney>());
        menuController.PanelArticles = ArticleList(menu, "Articles");
        menuController.PanelMoney = ArticleList(menu, "MoneyArticles");
        // Wired only after its four fields are set.
        Wire(menuController);
        // The true argument includes inactive buttons, so every button under the menu gets a
        // SelectionButton.
        foreach (var button in menu.GetComponentsInChildren<Button>(true))
            button.gameObject.AddComponent<SelectionButton>();
        shop.AddComponent<ShopDialog>().MenuController = menuController;

        handler.PanelMoney = Wire(Child(root, "pnl_money", typeof(CanvasGroup)).AddComponent<TutoMoney>());
        // 100 kamas and a soap at 30 give the "70" checked after the purchase.
        handler.PanelMoney.Kamas = 100;
        handler.PanelMoney.SoapPrice = 30;
        Wire(handler.PanelMoney.gameObject.AddComponent<UiMoneyController>());
        handler.PanelGauges = Wire(Child(root, "Gauges", typeof(CanvasGroup)).AddComponent<TutoGauges>());
        var panelMenu = Wire(Child(root, "Menu", typeof(CanvasGroup)).AddComponent<TutoMenu>());
        panelMenu.ItemFood = Child(panelMenu.PanelItems.gameObject, "Food", typeof(Image)).AddComponent<TutoItem>();
        panelMenu.ItemSoap = Child(panelMenu.PanelItems.gameObject, "Soap", typeof(Image)).AddComponent<TutoItem>();
        handler.PanelMenu = panelMenu;

        // The tap gesture and the 2D collider make the copied droppings tappable.
        handler.PooPrefab = Prefab("Poo", typeof(Poo), typeof(TapGesture), typeof(BoxCollider2D));
        handler.DirtyPrefab = Prefab("Dirty");
        handler.BubblePrefab = Prefab("Bubbles", typeof(ParticleSystem));
        var gift = Prefab("Gift", typeof(SpriteRenderer), typeof(Animator));
        gift.AddComponent<DailyGift>().GiftSprite = gift.GetComponent<SpriteRenderer>();
        handler.GiftPrefab = gift;

        handler.kamaFX = Child(root, "Kamas", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        Child(handler.kamaFX.gameObject, "Kama", typeof(SpriteRenderer));
        handler._eggSplosionFX01 = Prefab("Fx1");
        handler._eggSplosionFX02 = Prefab("Fx2");
        handler._eggSplosionFX03 = Prefab("Fx3");
        handler.LifeGauge = Child(root, "LifeFx", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        handler.HappyGauge = Child(root, "HappyFx", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        handler.HungryGauge = Child(root, "HungryFx", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        handler.EnergyGauge = Child(root, "EnergyFx", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        // Activated last, once every field the handler uses is filled.
        root.SetActive(true);
        return handler;
    }

    private static ShopArticleList ArticleList(GameObject parent, string name)
    {
        // Built inactive and parented without keeping its world position. It is activated only
        // after ArticleScroll is set, so the list wakes with its scroll in place.
        var go = Inactive(name);
        go.transform.SetParent(parent.transform, false);
        var list = Wire(go.AddComponent<ShopArticleList>());
        list.ArticleScroll = Child(go, "Scroll", typeof(ScrollRect)).GetComponent<ScrollRect>();
        go.SetActive(true);
        return list;
    }

    /// <summary>
    /// Waits for the dialog, taps it once to show its whole text and again to close it; gives the
    /// text.
    /// </summary>
    private static string Say()
    {
        // One frame first, before searching for the next dialog.
        FrameDriver.Step();
        UiTutoController dialog = null;
        // Up to 300 frames for a dialog to appear. FindObjectsOfType returns only active objects.
        Assert.True(FrameDriver.RunUntil(() => (dialog = Object.FindObjectsOfType<UiTutoController>().FirstOrDefault()) != null, 300));
        FrameDriver.Run(10);
        // The first tap completes the text, so Speech.text read between the two taps holds the
        // whole line; the second tap closes the dialog.
        dialog.OnPointerClick(null);
        var text = dialog.Speech.text;
        dialog.OnPointerClick(null);
        return text;
    }

    private static List<string> Say(int count)
    {
        // Count dialogs, read in order, each through the full wait-tap-tap cycle.
        return Enumerable.Range(0, count).Select(i => Say()).ToList();
    }

    private static GameObject Egg(TutorialSceneHandler handler, NetworkDrarovioType type)
    {
        // Searches inactive eggs too, so a hidden egg can still be found and checked with
        // activeSelf. Single throws if no egg, or more than one, has that breed.
        return handler.EggContainer.GetComponentsInChildren<TutoEgg>(true).Single(e => e.DrarovioType.NetworkDrarovioType == type).gameObject;
    }

    /// <summary>
    /// Drags the item from its place and drops it on the pet, where it is seen on the screen.
    /// </summary>
    private static void GiveToPet(TutoItem item, TutorialSceneHandler handler)
    {
        var pet = handler.EggContainer.transform.Find("Pet");
        // The drop point is 0.7 units above the pet, converted to screen space.
        var drop = new PointerEventData(null) { position = Camera.main.WorldToScreenPoint(pet.position + new Vector3(0f, 0.7f, 0f)) };
        // The drag starts at the item's own screen position, as a finger would.
        item.OnBeginDrag(new PointerEventData(null) { position = Camera.main.WorldToScreenPoint(item.transform.position) });
        item.OnDrag(drop);
        item.OnEndDrag(drop);
    }

    /// <summary>
    /// Walks the tutorial as the player acts, up to the gift that ends it; gives what was said.
    /// </summary>
    private static List<string> WalkToTheGift(TutorialSceneHandler handler)
    {
        // The main tutorial is already marked done after the first four dialogs.
        var said = Say(4);
        Assert.True(User.Instance.IsTutorialDone(Tutos.MainTutorialId));
        // Sending OnMouseDown stands in for a click on the egg.
        Egg(handler, NetworkDrarovioType.BOON).SendMessage("OnMouseDown");
        said.AddRange(Say(1));
        // Refused: the eggs come back and the choice is asked again.
        Answer("NO");
        said.AddRange(Say(1));
        // After "NO" the tofu egg is active again; choosing chacha hides it.
        Assert.True(Egg(handler, NetworkDrarovioType.TOFU).activeSelf);
        Egg(handler, NetworkDrarovioType.CHACHA).SendMessage("OnMouseDown");
        said.AddRange(Say(1));
        Assert.False(Egg(handler, NetworkDrarovioType.TOFU).activeSelf);
        Answer("OK");
        said.AddRange(Say(2));

        // The egg breaks under four taps, once the hand shows it.
        var egg = Egg(handler, NetworkDrarovioType.CHACHA);
        Assert.True(FrameDriver.RunUntil(() => handler.HandController.HandEgg.activeSelf, 60));
        // Four taps after the hand shows; the egg is inactive once two more dialogs have passed.
        for (int i = 0; i < 4; i++)
            egg.SendMessage("OnMouseDown");
        said.AddRange(Say(2));
        Assert.False(egg.activeSelf);

        // An empty name is refused; the name box comes back.
        Assert.True(FrameDriver.RunUntil(() => Object.FindObjectsOfType<MessageBoxInputLayout>().Any(), 60));
        // Validating the empty box brings up the InvalidName message.
        Answer("VALIDATE");
        Assert.Contains(TranslationBase.Instance.GetTranslationFor("InvalidName"), MessageBoxTexts());
        Answer("OK");
        // Waits until exactly one input box is open, the one that came back after OK.
        Assert.True(FrameDriver.RunUntil(() => Object.FindObjectsOfType<MessageBoxInputLayout>().Length == 1, 60));
        // The surrounding spaces are trimmed: the server and the held pet both end up with "Kiki".
        Object.FindObjectsOfType<MessageBoxInputLayout>().Single().InputField.text = " Kiki ";
        Answer("VALIDATE");
        said.AddRange(Say(14));

        // Food: the menu's food button, then the food dropped on the pet.
        handler.PanelMenu.BtnFood.onClick.Invoke();
        said.AddRange(Say(1));
        GiveToPet(handler.PanelMenu.ItemFood, handler);
        said.AddRange(Say(3));

        // Up to 30 frames for the tutorial dropping, then a tap on it.
        Assert.True(FrameDriver.RunUntil(() => Object.FindObjectOfType<TutoPoo>() != null, 30));
        Object.FindObjectOfType<TutoPoo>().SendMessage("OnMouseDown");
        said.AddRange(Say(3));

        // Washing: medic, then the shop for the soap, then the soap on the pet.
        handler.PanelMenu.BtnMedic.onClick.Invoke();
        handler.PanelMenu.BtnShop.onClick.Invoke();
        Assert.True(handler.CanvasShop.GetComponent<GraphicRaycaster>().enabled);
        handler.CanvasShop.Article.Btn.onClick.Invoke();
        // 100 kamas minus the soap's 30.
        Assert.Equal("70", handler.PanelMoney.TxtKamas.text);
        Assert.False(handler.CanvasShop.GetComponent<GraphicRaycaster>().enabled);
        GiveToPet(handler.PanelMenu.ItemSoap, handler);
        said.AddRange(Say(5));
        // 4+1+1+1+2+2+14+1+3+3+5 = 37 dialogs up to the gift.
        return said;
    }

    [Fact]
    public void TutorialWalksItsStepsAsThePlayerActsAndEndsWithThePetOnTheServer()
    {
        using var server = new EvoServer();
        User.Instance.Uid = server.Player;
        var said = WalkToTheGift(OpenTutorial());

        // The gift: its items reach the inventory, then the last steps and the pet's creation.
        DailyGift gift = null;
        Assert.True(FrameDriver.RunUntil(() => (gift = Object.FindObjectOfType<DailyGift>()) != null, 60));
        gift.OnPointerClick(null);
        said.AddRange(Say(2));
        // The gift's two dialogs lead to pet creation and then to the main scene.
        Assert.True(WaitFor(() => SceneManager.GetActiveScene().name == "Scenes/main" && !SceneHandler.LoadingScene));

        // Steps are 0-based and shown 1-based. The repeated 3 is TUTO_004, asked again after the
        // refused boon. The 32 further steps from 6 give TUTO_007 to TUTO_038, 39 lines in all,
        // the 37 up to the gift plus the gift's 2.
        var steps = new[] { 0, 1, 2, 3, 4, 3, 5 }.Concat(Enumerable.Range(6, 32));
        Assert.Equal(steps.Select(s => "TUTO_" + (s + 1).ToString("000")), said);
        var made = Assert.Single(server.Of(s => s.Pets.Values.ToList()));
        Assert.Equal((int)NetworkDrarovioType.CHACHA, (int)made["creation"]["breed"]);
        Assert.Equal("Kiki", (string)made["creation"]["name"]);
        Assert.Equal("Kiki", GameHandler.Instance.PetDataController.Name);
        Assert.Equal(100f, GameHandler.Instance.PetDataController.Energy);
        // The gift's FullEnergy treatment is in the inventory, and the new pet starts with full
        // energy.
        Assert.True(Inventory.Instance.HasItem(ItemManager.Instance.GetTreatment(TreatmentType.FullEnergy).ItemId));
        Assert.Contains(Tutos.MainTutorialId, LocalSaveManager.LoadAccount().Tutorials);
        lock (server.Shop.Stub.State)
            Assert.Contains(Tutos.MainTutorialId, server.Shop.Stub.State.Accounts[server.Player].Body["tutorials"].Values<int>());
    }

    [Fact]
    public void ASessionRefusedAtThePetsCreationLeadsBackThroughTheLogin()
    {
        using var server = new EvoServer();
        User.Instance.Uid = server.Player;
        WalkToTheGift(OpenTutorial());
        // The server no longer knows the session, before the main menu ever loaded the news.
        lock (server.Shop.Stub.State)
            server.Shop.Stub.State.Sessions.Clear();
        var errors = new List<string>();
        // Collects only exception logs. The handler is removed in finally so it does not outlive
        // this test.
        Application.LogCallback log = (message, stack, type) => { if (type == LogType.Exception) errors.Add(message); };
        Application.logMessageReceived += log;
        try
        {
            DailyGift gift = null;
            Assert.True(FrameDriver.RunUntil(() => (gift = Object.FindObjectOfType<DailyGift>()) != null, 60));
            gift.OnPointerClick(null);
            // The gift's two dialogs, then pet creation meets the cleared session and shows
            // SessionExpired.
            Say(2);
            var expired = TranslationBase.Instance.GetTranslationFor("SessionExpired");
            Assert.True(WaitFor(() => MessageBoxTexts().Contains(expired)));
            Answer("OK");
            // After OK, the login scene is active and fully loaded.
            Assert.True(WaitFor(() => SceneManager.GetActiveScene().name == SceneHandler.Login && !SceneHandler.LoadingScene));
        }
        finally
        {
            Application.logMessageReceived -= log;
        }
        // The lost session led to the login scene without any exception, and no pet was created.
        Assert.Empty(errors);
        Assert.Empty(server.Of(s => s.Pets.Values.ToList()));
    }

    [Fact]
    public void BackAsksToSkipAndSkippingEndsTheTutorialInEggCreation()
    {
        OpenTutorial();
        FrameDriver.Step();
        for (int i = 0; i < 2; i++)
        {
            // Escape is held for exactly one frame, one back press per pass.
            Input.SetKey(KeyCode.Escape, true);
            FrameDriver.Step();
            Input.SetKey(KeyCode.Escape, false);
            // No keeps the tutorial, and the back button asks again.
            Answer(i == 0 ? "NO" : "YES");
        }
        // "YES" on the second pass ends the tutorial in egg creation.
        Assert.True(WaitFor(() => SceneManager.GetActiveScene().name == "Scenes/EggCreation" && !SceneHandler.LoadingScene));
    }

    [Fact]
    public void GaugeTutorialShowsOnceAndMarksItsTutorialsDone()
    {
        // Only the shared parts, not the tutorial scene: the gauge tutorials react to the held
        // pet.
        TutorialParts();
        var pet = GameHandler.Instance.PetDataController;
        pet.Health = 100f;
        pet.Energy = 50f;
        pet.Happiness = 50f;
        // Happiness goes through 50 to 0, so the gauge moves from a non-empty value to empty.
        pet.Happiness = 0f;
        // The first empty gauge shows these two dialogs and marks both the happiness-empty and the
        // death tutorials done.
        Assert.Equal(new[] { "TUTO_001C", "TUTO_002C" }, Say(2));
        Assert.True(User.Instance.IsTutorialDone(Tutos.HappinessEmptyTutorialId));
        Assert.True(User.Instance.IsTutorialDone(Tutos.DeathTutorialId));

        pet.Happiness = 50f;
        pet.Happiness = 0f;
        // 30 frames pass with no dialog: emptying happiness again shows nothing.
        FrameDriver.Run(30);
        Assert.Empty(Object.FindObjectsOfType<UiTutoController>());
        // Another gauge's tutorial is still to be shown.
        pet.Energy = 0f;
        Assert.Equal("TUTO_003C", Say());
    }
}
