/*
 * Tests the pet's evolution in the main scene of the EvoScene harness. In the theory, a pet saved
 * with a full evolution gauge is handed to the game handler and frames are stepped until its age
 * changes. The asserts then check the type it reached, the gauge reset, the collection entry and
 * the local save. A mature pet is checked to stay as it is. The evolution screen is built by hand
 * to check that previewing a type leaves the pet's own evolution object untouched.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EvolutionTests : EvoScene
{
    /// <summary>
    /// The order matters: the scene parts for the pet's breed and the animation clips come first,
    /// and the pet data is set on the game handler before the scene opens.
    /// </summary>
    private static void OpenMainScene(PetData saved)
    {
        MainSceneParts(saved.DrarovioTypeId);
        PetClipsWithBones();
        GameHandler.Instance.SetPetData(saved);
        OpenMainScene();
    }

    /// <summary>
    /// The two cases cover each leaning. A baby with beauty 40 and malice 0 must become a Gorgeous
    /// child. A Gorgeous child with malice 40 and beauty 0 must become an Evil adult, so the
    /// earlier type does not carry over.
    /// </summary>
    [Theory]
    [InlineData(AgeType.BABY, EvolutionType.None, 40f, 0f, AgeType.CHILD, EvolutionType.Gorgeous)]
    [InlineData(AgeType.CHILD, EvolutionType.Gorgeous, 0f, 40f, AgeType.ADULT, EvolutionType.Evil)]
    public void FullGaugeEvolvesToTheNextEvolutionOfItsLeaningWhichJoinsTheCollection(
        AgeType age, EvolutionType type, float beauty, float malice, AgeType nextAge, EvolutionType nextType)
    {
        var saved = new PetData
        {
            Uid = "pet", Name = "Pet", DrarovioTypeId = 1, Age = (int)age, EvolutionTypeId = (int)type, StartDate = DateTime.Now,
            Health = 100, Happiness = 80, Hungriness = 80, Energy = 80, Beauty = beauty, Malice = malice
        };
        // Setting the gauge to the settings' maximum makes the evolution due at once, so the test
        // only has to wait for it.
        saved.Evolution = PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE;
        OpenMainScene(saved);

        // RunUntil steps frames until the saved object's age changes, with 90 as its limit.
        // Reading the same instance that was passed in shows that the game works on that object
        // itself.
        Assert.True(FrameDriver.RunUntil(() => saved.Age == (int)nextAge, 90));
        Assert.Equal((int)nextType, saved.EvolutionTypeId);
        Assert.Equal(EvolutionManager.Instance.GetEvolution((int)nextAge, (int)nextType), GameHandler.Instance.PetDataController.CurrentLocalEvolution);
        Assert.Equal(0f, saved.Evolution);
        // The collection is keyed by the pet's breed id, which is 1 here.
        Assert.Contains(new CollectionEvolutionEntry { Evolution = (int)nextType, Age = (int)nextAge }, User.Instance.CollectionEvolutionEntries[1]);
        // Reloading from the local save shows that the new age was written out, not just held in
        // memory.
        Assert.Equal((int)nextAge, LocalSaveManager.LoadPet().Age);
    }

    [Fact]
    public void MaturePetGoesNoFurtherOnItsOwn()
    {
        var saved = new PetData
        {
            Uid = "pet", Name = "Pet", DrarovioTypeId = 1, Age = (int)AgeType.MATURE, EvolutionTypeId = (int)EvolutionType.Fat,
            StartDate = DateTime.Now, Health = 100, Happiness = 80, Hungriness = 80, Energy = 80, Malice = 40
        };
        saved.Evolution = PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE;
        OpenMainScene(saved);

        // There is no change to wait for here, so a fixed 60 frames are run before checking that
        // nothing moved.
        FrameDriver.Run(60);
        Assert.Equal((int)AgeType.MATURE, saved.Age);
        Assert.Equal((int)EvolutionType.Fat, saved.EvolutionTypeId);
        Assert.False(User.Instance.CollectionEvolutionEntries.ContainsKey(1));
    }

    [Fact]
    public void PreviewingAnotherTypeOnTheEvolutionScreenLeavesThePetsOwnEvolution()
    {
        MainSceneParts(1);
        GameHandler.Instance.SetPetData(new PetData
        {
            Uid = "pet", Name = "Pet", DrarovioTypeId = 1, Age = (int)AgeType.MATURE, EvolutionTypeId = (int)EvolutionType.Fat, StartDate = DateTime.Now
        });
        // This is the evolution object the pet holds before the screen opens. The last asserts
        // compare against it by reference.
        var own = GameHandler.Instance.PetDataController.CurrentLocalEvolution;

        // The screen with its information panel and the Evil toggle.
        var root = Inactive("Evolution").AddComponent<EvolutionRoot>();
        var info = root.InfoPanel = Wire(Child(root.gameObject, "Info").AddComponent<EvolutionInformationPanel>());
        info.AnimationHandler = Child(info.gameObject, "Pet").AddComponent<PetAnimationHandler>();
        // The titles and descriptions share one list of five placeholder strings.
        info.TypeTitles = info.TypeDescriptions = Enumerable.Range(1, 5).Select(i => "Type " + i).ToList();
        info.Toggles = new System.Collections.Generic.List<EvolutionToggleButton>();
        var toggle = Wire(Child(root.gameObject, "Evil").AddComponent<EvolutionToggleButton>());
        toggle.EvoRoot = root;
        toggle.Type = EvolutionType.Evil;
        root.ButtonControler = Child(root.gameObject, "Toggles").AddComponent<EvolutionButtonControler>();
        root.ButtonControler.Toggles = new System.Collections.Generic.List<EvolutionToggleButton> { toggle };
        Wire(root).gameObject.SetActive(true);

        // The first toggle previews Evil and shows the next-evolution panel. The second toggle
        // turns it off again, after which the pet must still hold the same Fat evolution object.
        toggle.OnToggle();
        FrameDriver.Run(30);
        Assert.True(info.NextEvolutionInformation.activeSelf);
        toggle.OnToggle();
        FrameDriver.Run(30);
        Assert.Same(own, GameHandler.Instance.PetDataController.CurrentLocalEvolution);
        Assert.Equal(EvolutionType.Fat, own.EvolutionType);
    }
}
