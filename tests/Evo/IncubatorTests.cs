using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Pelnerix.Purchasing;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using StoreManager = Pelnerix.Purchasing.PelnerixIapButton.PelnerixIapButtonStoreManager;

public class IncubatorTests : EvoScene
{
    /// <summary>
    /// This item id is registered as the item of the shop article. It is also put in the inventory
    /// when a test needs the player to own a slot.
    /// </summary>
    private const int SlotItem = 2040;

    /// <summary>
    /// These arrays are refilled on each OpenScreen call. Tests find their button with Single on
    /// PetType or EvolutionType.
    /// </summary>
    private IncubatorPetButton[] _breeds;
    private IncubatorEvolutionButton[] _evolutions;

    /// <summary>
    /// The incubator screen with its tabs, breed and evolution buttons, and the pet preview.
    /// </summary>
    private IncubatorController OpenScreen(EvoServer server)
    {
        MainSceneParts();
        PetClipsWithBones();
        // Registers the incubator slot article in the shop stub, tied to SlotItem, before the
        // store manager reads its catalogue.
        server.Shop.Article(1, StoreManager.IncubatorSlotKey, "Incubator", null, SlotItem);
        var store = StoreManager.Instance;
        // The controller is cleared before Initialize runs, and the completion callback does
        // nothing. Later steps poll for results with WaitFor.
        store.Controller = null;
        store.Initialize(() => { });

        var root = Inactive("Incubator");
        var screen = root.AddComponent<IncubatorController>();
        screen.EditorButton = Child(root, "EditorTab", typeof(Image), typeof(Button)).AddComponent<SelectionButton>();
        screen.IncubatorButton = Child(root, "IncubatorTab", typeof(Image), typeof(Button)).AddComponent<SelectionButton>();
        // Only the incubator tab gets a listener here, pointing at SelectIncubator, so tests can
        // switch to it through onClick.
        screen.IncubatorButton.GetComponent<Button>().onClick.AddListener(screen.SelectIncubator);
        var preview = Child(root, "Preview").AddComponent<PetAnimationHandler>();
        preview.NeedPetData = false;
        screen.PetAnimationHandler = preview;
        Wire(screen);
        // Enum.GetValues lists an aliased value once for each of its names. Distinct keeps one
        // button per value, so the Single lookups in the tests do not throw.
        _breeds = Enum.GetValues(typeof(NetworkDrarovioType)).Cast<NetworkDrarovioType>().Distinct().Select(breed =>
        {
            var button = Wire(Child(root, "Breed" + breed, typeof(Image), typeof(Button)).AddComponent<IncubatorPetButton>());
            button.PetType = breed;
            return button;
        }).ToArray();
        // None gets no button. Each button is also added to the screen's EvolutionButtons list.
        _evolutions = Enum.GetValues(typeof(EvolutionType)).Cast<EvolutionType>().Where(t => t != EvolutionType.None).Select(type =>
        {
            var button = Wire(Child(root, "Evolution" + type, typeof(Image), typeof(Button)).AddComponent<IncubatorEvolutionButton>());
            button.EvolutionType = type;
            screen.EvolutionButtons.Add(button);
            return button;
        }).ToArray();
        // The root stays inactive until every field is set. Activating it then runs the
        // components' start-up on a fully wired screen.
        root.SetActive(true);
        return screen;
    }

    [Fact]
    public void OwnedSlotMakesTheChosenPetOnTheServerWhichHatchesToTheGarden()
    {
        using var server = new EvoServer();
        // With one slot item owned, the price reads "x 1" and the incubator tab stays disabled
        // until an egg exists.
        Inventory.Instance.AddItem(SlotItem, 1);
        var screen = OpenScreen(server);
        // No incubator yet: only the editor tab can be used.
        Assert.True(WaitFor(() => screen.PriceText.text == "x 1" && !screen.IncubatorButton.GetComponent<Button>().interactable));
        Assert.True(screen.EditorParent.activeSelf);

        _breeds.Single(b => b.PetType == NetworkDrarovioType.CHACHA).GetComponent<Button>().onClick.Invoke();
        _evolutions.Single(b => b.EvolutionType == EvolutionType.Evil).GetComponent<Button>().onClick.Invoke();
        // The name is left empty, yet the server's incubator must have a non-blank name, so one is
        // supplied for the player.
        screen.NameField.text = "";
        screen.BuyButton.onClick.Invoke();
        // Answering YES confirms the purchase, and the slot item is spent from the inventory.
        Answer("YES");
        Assert.False(Inventory.Instance.HasItem(SlotItem));

        Assert.True(WaitFor(() => screen.FirstIncubatorImage.gameObject.activeSelf));
        // Of keeps only this player's incubators on the server.
        var made = Assert.Single(server.Of(s => s.Incubators));
        Assert.Equal((int)NetworkDrarovioType.CHACHA, (int)made["breed"]);
        Assert.Equal((int)EvolutionType.Evil, (int)made["type"]);
        Assert.False(string.IsNullOrWhiteSpace((string)made["name"]));
        var shown = Assert.Single(IncubatorManager.Instance.Incubators());
        Assert.Equal((string)made["name"], shown.Name);
        Assert.True(screen.IncubatorButton.GetComponent<Button>().interactable);
        Assert.False(shown.Ended());

        // Twenty days later the egg has hatched; the screen opens again on it.
        lock (server.Shop.Stub.State)
            made["date"] = DateTime.Now.AddDays(-21).ToString("o");
        // The date was moved back 21 days, past the hatching period. Hiding and showing the screen
        // again makes it reload the incubators with that date.
        screen.gameObject.SetActive(false);
        screen.gameObject.SetActive(true);
        Assert.True(WaitFor(() => IncubatorManager.Instance.Incubators().Any(i => i.Ended())));
        screen.IncubatorButton.GetComponent<Button>().onClick.Invoke();
        Assert.True(screen.PetParent.activeSelf);
        Assert.Equal((string)made["name"], screen.IncubatorPetNameText.text);

        // After the egg goes to the garden, the incubator leaves the server and one garden pet
        // with the numeric breed and type checked below appears. The collection also gains a
        // GARDEN-age entry.
        screen.SendToGarden();
        Assert.True(WaitFor(() => MessageBoxTexts().Contains(TranslationBase.Instance.GetTranslationFor("IncubatorSentPet"))));
        Assert.Empty(server.Of(s => s.Incubators));
        Assert.Single(server.Of(s => s.GardenPets), p => (int)p["creation"]["breed"] == 1 && (int)p["evolution"]["type"] == 3);
        Assert.Contains(new CollectionEvolutionEntry { Evolution = 3, Age = (int)AgeType.GARDEN }, User.Instance.CollectionEvolutionEntries[1]);
        Assert.Contains((int)EvolutionType.Evil, User.Instance.TransferSaveEntries[1].Keys);
        // Closing the message with OK empties the first incubator image and the manager's list.
        Answer("OK");
        Assert.True(WaitFor(() => !screen.FirstIncubatorImage.gameObject.activeSelf));
        Assert.Empty(IncubatorManager.Instance.Incubators());
    }

    [Fact]
    public void SlotBoughtInTheStoreIsNotPaidSoNoPetIsMadeAlsoAfterTheScreenOpensAgain()
    {
        using var server = new EvoServer();
        // No slot item is owned here, so the buy button becomes an IAP button. The test waits for
        // that component to appear, then steps one more frame before tapping it.
        var screen = OpenScreen(server);
        PelnerixIapButton iap = null;
        Assert.True(WaitFor(() => (iap = screen.BuyButton.GetComponent<PelnerixIapButton>()) != null));
        FrameDriver.Step();

        screen.BuyButton.onClick.Invoke();
        Answer("YES");
        // The stub does not pay the purchase. An ActionError message shows and one unvalidated
        // order is left behind.
        Assert.True(WaitFor(() => MessageBoxTexts().Contains(TranslationBase.Instance.GetTranslationFor("ActionError"))));
        Assert.Single(server.Shop.Orders(), o => !(bool)o["validated"]);

        // Opened again, its buy button still reaches the store, which again is not paid.
        screen.gameObject.SetActive(false);
        screen.gameObject.SetActive(true);
        Settle();
        screen.BuyButton.onClick.Invoke();
        Answer("YES");
        // Reopened, the screen makes a second order, and it too stays unvalidated. Thirty more
        // frames give any late step time to run before checking that no incubator exists on either
        // side.
        Assert.True(WaitFor(() => server.Shop.Orders().Count == 2));
        Assert.All(server.Shop.Orders(), o => Assert.False((bool)o["validated"]));
        FrameDriver.Run(30);
        Assert.Empty(server.Of(s => s.Incubators));
        Assert.Empty(IncubatorManager.Instance.Incubators());
    }

    [Fact]
    public void AnEggHatchesFourteenDaysAfterItWasPutIn()
    {
        using var server = new EvoServer();
        // Two eggs are put in 7 and 15 days ago. They are written straight into the stub's state
        // before the screen loads.
        lock (server.Shop.Stub.State)
            foreach (var days in new[] { 7, 15 })
                server.Shop.Stub.State.Incubators.Add(new JObject
                {
                    ["uid"] = ServerStandIn.State.NewUid(), ["account"] = server.Player, ["name"] = "Egg" + days,
                    ["date"] = DateTime.Now.AddDays(-days).ToString("o"), ["breed"] = (int)NetworkDrarovioType.CHACHA, ["type"] = (int)EvolutionType.Evil
                });
        var screen = OpenScreen(server);
        // The second incubator image showing means both eggs were loaded.
        Assert.True(WaitFor(() => screen.SecondIncubatorImage.gameObject.activeSelf));
        screen.IncubatorButton.GetComponent<Button>().onClick.Invoke();

        // Seven days in, the egg is half way.
        Assert.Equal("Egg7", screen.IncubatorPetNameText.text);
        // Seven of fourteen days gives 0.5. The small range allows for the time that passes during
        // the test.
        Assert.InRange(screen.IncubatorProgressBar.value, 0.49f, 0.51f);
        Assert.False(screen.PetParent.activeSelf);
        // Fifteen days in, it has hatched.
        screen.NextIncubator();
        Assert.Equal("Egg15", screen.IncubatorPetNameText.text);
        Assert.True(screen.PetParent.activeSelf);
    }
}
