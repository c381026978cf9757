/*
 * Exercises the pet's care loop from inventory to save. Each class starts a PetScene with the
 * stats it needs, adds item ids to Inventory, opens a menu through its button, and hands items to
 * the pet with Give or Drop. Every test then reads the result in three places: the live Data
 * stats, the inventory counts, and the save through SavedPet or SavedQuantity. A change that
 * updates memory without writing the save therefore fails here. Refusals are checked through the
 * message box texts and the Refusals list.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class FeedingTests : PetScene
{
    /// <summary>
    /// Starting at hungriness 50, happiness 40 and health 60 leaves room above each stat, so the
    /// croquette's gains show in full: 50+20=70, 40+5=45 and 60+2=62, while weight goes from 0 to
    /// 5.
    /// </summary>
    public FeedingTests() : base(hungriness: 50, happiness: 40, health: 60)
    {
    }

    [Fact]
    public void FoodDroppedOnThePetFeedsItAsTheItemSaysUsesItAndIsSaved()
    {
        Inventory.Instance.AddItem(201, 2);
        Inventory.Instance.AddItem(202, 1);
        MenuPet.BtnFood.onClick.Invoke();
        FrameDriver.Step();

        // Croquette: satiety 20, happiness 5, health 2, calories 5.
        Give(201);
        Assert.Equal((70f, 45f, 62f, 5f), (Data.Hungriness, Data.Happiness, Data.Health, Data.Weight));
        // Dropped at x 3.5, off the pet, the cake is not eaten: the stats keep the croquette's
        // values and one cake stays in the inventory.
        Drop(202, new Vector3(3.5f, 0f, 0f));
        Assert.Equal((70f, 45f, 1), (Data.Hungriness, Data.Happiness, Inventory.Instance.GetItemQuantity(202)));
        // Dropped beside it, the pet stops waiting for the food: it goes back to its rest loop.
        Assert.True(FrameDriver.RunUntil(() => Pet.GetComponentInChildren<GAF.Core.GAFMovieClip>().currentSequence.name == "Idel01", 120));
        // Cake: satiety 10, happiness 25, calories 20.
        Give(202);
        // The cake adds to what the croquette left: 70+10=80 and 45+25=70, health stays at 62, and
        // weight goes from 5 to 5+20=25.
        Assert.Equal((80f, 70f, 62f, 25f), (Data.Hungriness, Data.Happiness, Data.Health, Data.Weight));

        Assert.Equal((1, 0), (Inventory.Instance.GetItemQuantity(201), Inventory.Instance.GetItemQuantity(202)));
        // The saved counts must match the live inventory, so using up an item also writes the
        // save.
        Assert.Equal((1, 0), (SavedQuantity(201), SavedQuantity(202)));
        var saved = SavedPet();
        Assert.Equal((80f, 70f, 62f, 25f), (saved.Hungriness, saved.Happiness, saved.Health, saved.Weight));

        // A cure dropped beside it: the pet stops waiting for it too.
        Inventory.Instance.AddItem(301, 1);
        MenuPet.BtnTreatment.onClick.Invoke();
        FrameDriver.Step();
        Drop(301, new Vector3(3.5f, 0f, 0f));
        Assert.True(FrameDriver.RunUntil(() => Pet.GetComponentInChildren<GAF.Core.GAFMovieClip>().currentSequence.name == "Idel01", 120));
    }
}

public class CareTests : PetScene
{
    [Fact]
    public void ACureHealsItsOwnDiseaseAndSoapWashesTheDirtOff()
    {
        foreach (var item in new[] { 301, 302, 312, 313 })
            Inventory.Instance.AddItem(item, 1);
        // The disease is set directly on Data while the sickness status still reads 0; that status
        // only moves to -1 after frames have run once the cure is given.
        Data.AddState((int)DiseaseEnum.CARPOULIA);
        Data.Dirtiness = 70;
        Assert.Equal(0, SicknessStatus.Instance.CurrentSickness);
        MenuPet.BtnTreatment.onClick.Invoke();
        FrameDriver.Step();

        // The solitary cure does nothing for a parasite: the pet refuses it.
        Give(302);
        Assert.Contains("Your pet does not want to be treated.", MessageBoxTexts());
        Assert.Equal((true, 1), (Data.IsSick(), Inventory.Instance.GetItemQuantity(302)));
        // The refused item is kept, and exactly one refusal of type Heal is logged.
        Assert.Equal(PetDesireManager.DesireType.Heal, Data.Refusals.Single().DesireType);
        Give(301);
        Assert.Equal((false, 0), (Data.IsSick(), Inventory.Instance.GetItemQuantity(301)));
        FrameDriver.Run(30);
        Assert.Equal(-1, SicknessStatus.Instance.CurrentSickness);

        // Soap takes 30 dirt off and gives 2 beauty; the bubble bath 60 and 5.
        Give(312);
        Assert.Equal((40f, 2f), (Data.Dirtiness, Data.Beauty));
        // The bubble bath takes 60 off the 40 dirt that is left, yet dirtiness ends at 0 rather
        // than -20, while beauty adds 5 to reach 7.
        Give(313);
        Assert.Equal((0f, 7f), (Data.Dirtiness, Data.Beauty));
        var saved = SavedPet();
        Assert.Equal((0f, 7f, false), (saved.Dirtiness, saved.Beauty, saved.States.Contains(0)));

        // A clean pet refuses the soap.
        Inventory.Instance.AddItem(312, 1);
        // This refusal depends on dirtiness being 0 after the bubble bath, so the soap stays in
        // the inventory.
        Give(312);
        Assert.Contains("Your pet does not want to be washed.", MessageBoxTexts());
        Assert.Equal(1, Inventory.Instance.GetItemQuantity(312));
    }

    [Fact]
    public void ATreatmentsCellHeldShowsTheItemsNameAndDescriptionInItsTooltip()
    {
        // The item tooltip prefab the game handler holds, with its soap panes.
        var tooltip = Wire(Prefab("Tooltip", typeof(Canvas)).AddComponent<UiItemTooltip>());
        tooltip.TooltipPanel = tooltip.gameObject.AddComponent<CanvasGroup>();
        tooltip.DirtyPane = Wire(Child(tooltip.gameObject, "Dirty").AddComponent<UiItemTooltipCharac>());
        tooltip.BeautyPane = Wire(Child(tooltip.gameObject, "Beauty").AddComponent<UiItemTooltipCharac>());
        // The tooltip must be set on the game handler before the cell is held, because the test
        // then expects exactly one UiItemTooltip to be found.
        GameHandler.Instance.TooltipPrefab = tooltip;
        Inventory.Instance.AddItem(313, 1);
        MenuPet.BtnTreatment.onClick.Invoke();
        FrameDriver.Step();

        // Held for 0.2 s, the bubble bath's cell shows its tooltip.
        Object.FindObjectsOfType<MenuListItem>().Single(c => c.Item.ItemId == 313).OnPointerDown(null);
        FrameDriver.Run(10);
        var shown = Object.FindObjectsOfType<UiItemTooltip>().Single();
        Assert.Equal(("Bubble Bath", "A big wash that makes your pet prettier."), (shown.ItemName.text, shown.ItemDesc.text));
    }
}

public class SleepTests : PetScene
{
    public SleepTests() : base(energy: 50)
    {
    }

    [Fact]
    public void ASleepingPetRestsUntilFullAndWakesUpAndARestedPetWillNotSleep()
    {
        MenuPet.BtnSleep.onClick.Invoke();
        Assert.True(Data.IsSleeping());
        Assert.Contains(PetState.Sleeping, SavedPet().States);
        FrameDriver.Run(10, 10f);
        // 100 s asleep at one point per 144 s adds 100/144, about 0.69, to the starting 50.
        Assert.Equal(50 + 100 / 144f, Data.Energy, 3);

        // Food wakes it up only if the player agrees; the meal waits.
        Inventory.Instance.AddItem(201, 1);
        MenuPet.BtnFood.onClick.Invoke();
        Give(201);
        Assert.Contains("Wake your pet up?", MessageBoxTexts());
        // Until the player answers, the croquette is not used up.
        Assert.Equal(1, Inventory.Instance.GetItemQuantity(201));
        Answer("YES");
        Assert.False(Data.IsSleeping());

        // Back to sleep: full energy after 144 s per point, then it wakes up by itself.
        MenuPet.BtnSleep.onClick.Invoke();
        var asleep = Time.time;
        var energy = Data.Energy;
        // From about 50.69 energy, the pet needs roughly (100-50.69)*144, about 7100 s, to fill
        // up. That is some 710 ten-second frames, inside the 1000 limit, and the ±10 s window
        // below is one frame.
        Assert.True(FrameDriver.RunUntil(() => !Data.IsSleeping(), 1000, 10f));
        Assert.Equal(100f, Data.Energy);
        Assert.InRange(Time.time - asleep, (100 - energy) * 144 - 10, (100 - energy) * 144 + 10);
        Assert.DoesNotContain(PetState.Sleeping, SavedPet().States);

        // At 100 energy the sleep button is refused, and a Sleep refusal is logged.
        MenuPet.BtnSleep.onClick.Invoke();
        Assert.False(Data.IsSleeping());
        Assert.Contains("Your pet does not want to sleep.", MessageBoxTexts());
        Assert.Contains(Data.Refusals, r => r.DesireType == PetDesireManager.DesireType.Sleep);
    }
}

public class DressingTests : PetScene
{
    [Fact]
    public void SkinsBackgroundAndDecorationsAreWornSetAndKeptInTheSave()
    {
        foreach (var item in new[] { 155, 159, 170, 502, 532, 1006 })
            Inventory.Instance.AddItem(item, 1);

        MenuCusto.BtnHat.onClick.Invoke();
        Give(155);
        Assert.True(Overlay.UnequipHeadButton.gameObject.activeSelf);
        // Item 159 replaces 155 in the head slot rather than adding a second head skin.
        Give(159);
        Assert.Equal(159, Data.GetEquipedSkinOfType(SkinType.HEAD).ItemId);
        MenuCusto.BtnMask.onClick.Invoke();
        FrameDriver.Step();
        Give(170);
        // Taking off the head skin leaves the face skin 170 as the only one worn.
        Overlay.UnequipHeadButton.onClick.Invoke();
        Assert.Equal(new[] { (SkinType.FACE, 170) }, Data.Skins.Select(s => (s.SkinType, s.ItemId)));

        MenuCusto.BtnDeco.onClick.Invoke();
        FrameDriver.Step();
        Drop(502, Room.BottomLeftDecoration.transform.position);
        Drop(532, Room.TopRightDecoration.transform.position);
        // A drop away from every corner changes no slot, so the four slots stay as the two corner
        // drops left them.
        Drop(532, new Vector3(0f, -1.5f, 0f));
        Assert.Equal((502, 0, 0, 532), (Data.PetData.BottomLeftDecoration, Data.PetData.BottomRightDecoration, Data.PetData.TopLeftDecoration, Data.PetData.TopRightDecoration));
        Assert.Equal((502, 532), (Room.BottomLeftDecoration.ItemId, Room.TopRightDecoration.ItemId));

        MenuCusto.BtnBg.onClick.Invoke();
        FrameDriver.Step();
        Drop(1006, new Vector3(-3f, 1f, 0f));
        // Ten frames run before the room's background is checked.
        FrameDriver.Run(10);
        Assert.Equal((1006, 1006), (Data.PetData.Background, Room.CurrentBackgroundItemInfo.ItemId));

        var saved = SavedPet();
        Assert.Equal(new[] { (SkinType.FACE, 170) }, saved.Skins.Select(s => (s.SkinType, s.ItemId)));
        Assert.Equal((502, 532, 1006), (saved.BottomLeftDecoration, saved.TopRightDecoration, saved.Background));
    }

    [Fact]
    public void TheFourCornersDecoratedCompleteTheDecorationAchievement()
    {
        foreach (var item in new[] { 502, 503, 504, 505 })
            Inventory.Instance.AddItem(item, 1);
        MenuCusto.BtnDeco.onClick.Invoke();
        FrameDriver.Step();
        Drop(502, Room.BottomLeftDecoration.transform.position);
        Drop(503, Room.BottomRightDecoration.transform.position);
        Drop(504, Room.TopLeftDecoration.transform.position);
        Drop(505, Room.TopRightDecoration.transform.position);
        var decorate = AchievementManager.Instance.GetAchievement(5031);
        // Decorating all four corners brings achievement 5031 to a value of 4 and completes it.
        Assert.Equal((4, true), (decorate.Value, decorate.IsComplete()));
    }
}
