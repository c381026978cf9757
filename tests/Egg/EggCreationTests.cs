using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class EggCreationTests : EggScene
{
    /// <summary>
    /// The egg creation scene: the name field, the buttons and the six eggs.
    /// </summary>
    private static EggCreationHandler OpenScene()
    {
        var root = Inactive("EggCreation");
        var handler = Wire(root.AddComponent<EggCreationHandler>());
        // Reflection fills each egg button field, Btn01 included, without naming the fields one by
        // one.
        foreach (var field in typeof(EggCreationHandler).GetFields().Where(f => f.FieldType == typeof(EggCreationButton)))
        {
            var button = Wire(Child(root, field.Name, typeof(Image), typeof(Button)).AddComponent<EggCreationButton>());
            Child(button.gameObject, "PadLock");
            field.SetValue(handler, button);
        }
        root.SetActive(true);
        // One frame after activation, so the handler's start-up has run before the test reads
        // Btn01.
        FrameDriver.Step();
        return handler;
    }

    private static JObject Create(EvoServer server, EggCreationHandler handler, string name)
    {
        // Kept so the wait below can tell the new pet's controller from the one held before.
        var previous = GameHandler.Instance.PetDataController;
        handler.NameField.text = name;
        handler.PlayBtn.onClick.AddListener(handler.OnPlayButtonClick);
        handler.PlayBtn.onClick.Invoke();
        // All three conditions must hold: a new controller, the main scene active, and no scene
        // load still running.
        Assert.True(WaitFor(() => GameHandler.Instance.PetDataController != previous && SceneManager.GetActiveScene().name == "Scenes/main" && !SceneHandler.LoadingScene));
        return Assert.Single(server.Of(s => s.Pets.Values.ToList()));
    }

    [Fact]
    public void ChosenEggAndNameMakeThePetOnTheServerAndAnEmptyNameGetsOne()
    {
        using var server = new EvoServer();
        MainSceneParts();

        var handler = OpenScene();
        Assert.True(handler.Btn01.Selected);
        // The dragon stays locked while no pet is finished: the choice does not move.
        handler.OnBreed04Selected();
        Assert.Contains(TranslationBase.Instance.GetTranslationFor("FINISH_PET_TO_UNLOCK_DRAGON"), MessageBoxTexts());
        Assert.True(handler.Btn01.Selected);
        handler.OnBreed02Selected();
        Assert.False(handler.Btn01.Selected);

        // The spaces around the name are trimmed, as the asserts below show, and Btn02 gives a
        // tofu.
        var made = Create(server, handler, "  Rex ");
        Assert.Equal((int)NetworkDrarovioType.TOFU, (int)made["creation"]["breed"]);
        Assert.Equal("Rex", (string)made["creation"]["name"]);
        var pet = GameHandler.Instance.PetDataController;
        Assert.Equal(NetworkDrarovioType.TOFU, pet.PetType.NetworkDrarovioType);
        Assert.Equal("Rex", pet.Name);
        Assert.Equal(new[] { 100f, 20f, 10f, 100f }, new[] { pet.Health, pet.Happiness, pet.Hungriness, pet.Energy });
        // Stays set until the main scene below takes the new pet.
        Assert.True(GameHandler.Instance.NewPet);
        // The main scene opens on the new pet, which is then saved on the device.
        Make<ShopPackManager>();
        // Built inactive, given the fields it uses, then activated. Activation clears NewPet and
        // writes the pet to the device save.
        var main = Inactive("MainScene").AddComponent<MainScene>();
        main.ShopWarning = Wire(Child(main.gameObject, "ShopWarning").AddComponent<ShopTimerWarning>());
        main.CrossPromoSplashScreenPrfab = Prefab("CrossPromo");
        main.gameObject.SetActive(true);
        Assert.False(GameHandler.Instance.NewPet);
        Assert.Equal(("Rex", (int)NetworkDrarovioType.TOFU), (LocalSaveManager.LoadPet().Name, LocalSaveManager.LoadPet().DrarovioTypeId));

        // The scene again, another egg and no name: the server's pet is a boon with a made-up name.
        handler = OpenScene();
        handler.OnBreed03Selected();
        made = Create(server, handler, "");
        Assert.Equal((int)NetworkDrarovioType.BOON, (int)made["creation"]["breed"]);
        // A name is generated, and the held pet carries the same one.
        Assert.False(string.IsNullOrWhiteSpace((string)made["creation"]["name"]));
        Assert.Equal(NetworkDrarovioType.BOON, GameHandler.Instance.PetDataController.PetType.NetworkDrarovioType);
        Assert.Equal((string)made["creation"]["name"], GameHandler.Instance.PetDataController.Name);
    }

    [Fact]
    public void OfflineTheLoadingScreenGoesWithTheErrorAndPlayCanBeTappedAgain()
    {
        MainSceneParts();
        var handler = OpenScene();
        ConnectionType.Instance.Type = ConnectionType.CType.Offline;

        for (int tap = 1; tap <= 2; tap++)
        {
            handler.OnPlayButtonClick();
            Assert.True(WaitFor(() => MessageBoxTexts().Contains(TranslationBase.Instance.GetTranslationFor("UpdatePetError"))));
            FrameDriver.Step();
            // One more frame after the error so the loading canvas has time to go.
            Assert.Null(GameObject.Find("LoadingCanvas(Clone)"));
            Answer("OK");
            Assert.True(WaitFor(() => MessageBoxTexts().Count == 0));
        }

        // The server starts only after the two failed taps; Create on the same handler then
        // succeeds.
        using var server = new EvoServer();
        Create(server, handler, "Rex");
    }
}
