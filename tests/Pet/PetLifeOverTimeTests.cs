using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LifeOverTimeTests : PetScene
{
    [Fact]
    public void GaugesDrainWithTimeAndDroppingsComeAndDirtyThePetUntilCleaned()
    {
        Data.Weight = 20;
        Data.DoDefecate();
        Data.DoDefecate();
        Assert.Equal(2, Object.FindObjectsOfType<Poo>().Length);

        // 30 ticks of the baby's life: 108 s per point of hunger and joy, 144 s of energy, 864 s
        // of weight; each dropping down adds a point of dirt every 120 s.
        var dirt = 0f;
        for (int tick = 0; tick < 30; tick++)
        {
            dirt += Data.PooCount * 10 / 120f;
            FrameDriver.Step(10f);
        }
        Assert.Equal(80 - 300 / 108f, Data.Hungriness, 3);
        Assert.Equal(80 - 300 / 108f, Data.Happiness, 3);
        Assert.Equal(80 - 300 / 144f, Data.Energy, 3);
        Assert.Equal(20 - 300 / 864f, Data.Weight, 3);
        Assert.Equal(dirt, Data.Dirtiness, 3);

        var count = Data.PooCount;
        // A fed pet drops more often: here it is kept fed until the next one.
        Assert.True(FrameDriver.RunUntil(() =>
        {
            Data.Hungriness = 100;
            return Data.PooCount > count;
        }, 2000, 10f));
        Assert.Equal(count + 1, Object.FindObjectsOfType<Poo>().Length);
        foreach (var poo in Object.FindObjectsOfType<Poo>())
            poo.OnTap();
        Assert.Equal(0, Data.PooCount);
        Assert.Empty(SavedPet().PooPositions);
        var dirtiness = Data.Dirtiness;
        FrameDriver.Run(6, 10f);
        Assert.Equal(dirtiness, Data.Dirtiness);
    }

    [Fact]
    public void TheVirusMakesThePetLoseJoyTwiceAsFast()
    {
        Data.AddState((int)DiseaseEnum.VARICELLE);
        FrameDriver.Run(30, 10f);
        Assert.Equal(80 - 300 / 54f, Data.Happiness, 3);
    }

    [Fact]
    public void APauseSavesThePetSoTheReturnReplaysOnlyTheTimeAway()
    {
        // Saved ten minutes ago, then played for those ten minutes.
        Data.PetData.StartDate = Data.PetData.SaveDate = System.DateTime.Now.AddMinutes(-10);
        FrameDriver.Run(60, 10f);
        var hungriness = Data.Hungriness;
        FrameDriver.Pause(true);
        // An hour in the background: the device's clock moves on.
        Data.PetData.StartDate = Data.PetData.StartDate.AddHours(-1);
        Data.PetData.SaveDate = Data.PetData.SaveDate.AddHours(-1);
        FrameDriver.Pause(false);
        Assert.Equal(hungriness - 3600 / 108f, Data.Hungriness, 1);
        Assert.Equal(Data.Hungriness, SavedPet().Hungriness, 3);
    }

    [Fact]
    public void ExhaustionOvereatingAndTooManyDroppingsEachBringTheirSickness()
    {
        // Exhausted, the pet falls asleep, and one time in four catches parasites.
        for (int i = 0; i < 40 && !Data.IsSick(); i++)
        {
            Data.Energy = 0.05f;
            FrameDriver.Step(10f);
            Assert.True(Data.IsSleeping());
            Data.Energy = 100;
        }
        Assert.Equal((int)DiseaseEnum.CARPOULIA, Data.GetSickStateId());
        Assert.Equal(0, SicknessStatus.Instance.CurrentSickness);
        Data.RemoveState(0);

        // Eating while well fed gives the solitary sickness one meal in twenty.
        Inventory.Instance.AddItem(201, 99);
        MenuPet.BtnFood.onClick.Invoke();
        for (int i = 0; i < 99 && !Data.IsSick(); i++)
        {
            Data.Hungriness = 90;
            Give(201);
        }
        Assert.Equal((int)DiseaseEnum.AVITAMINOSE, Data.GetSickStateId());
        Data.RemoveState(1);

        // With five droppings down, a new one is not dropped: one time in ten the pet gets the
        // flue instead. The player keeps it fed and rested meanwhile.
        while (Data.PooCount < 5)
            Data.DoDefecate();
        Assert.True(FrameDriver.RunUntil(() =>
        {
            Data.Hungriness = 100;
            Data.Energy = 100;
            return Data.IsSick();
        }, 20000, 10f));
        Assert.Equal(((int)DiseaseEnum.ROUGEOLE, 5), (Data.GetSickStateId(), Data.PooCount));
        Assert.Equal(2, SicknessStatus.Instance.CurrentSickness);
    }
}

public class ColdStartTests : PetScene
{
    public ColdStartTests() : base(savedHoursAgo: 1)
    {
    }

    [Fact]
    public void APetSavedAnHourAgoShowsItsGaugesAnHourLower()
    {
        // A baby loses a point of hunger and joy every 108 s, of energy every 144 s.
        Assert.Equal(80 - 3600 / 108f, Data.Hungriness, 1);
        Assert.Equal(80 - 3600 / 108f, Data.Happiness, 1);
        Assert.Equal(80 - 3600 / 144f, Data.Energy, 1);
    }
}

public class ExhaustedColdStartTests : PetScene
{
    public ExhaustedColdStartTests() : base(energy: 10, savedHoursAgo: 1)
    {
    }

    [Fact]
    public void APetThatRanOutOfEnergyWhileAwaySleptFromEmpty()
    {
        // 10 points of energy last 1440 s; asleep from empty for the other 2160 s, it regains 2
        // points every 144 s.
        Assert.True(Data.IsSleeping());
        Assert.Equal(2 * 2160 / 144f, Data.Energy, 1);
    }
}

public class DeathTests : PetScene
{
    public DeathTests() : base(hungriness: 0, happiness: 0, energy: 100, health: 1)
    {
    }

    [Fact]
    public void APetLeftHungryAndJoylessDiesAndTheGameGoesBackToTheEggs()
    {
        // Each empty gauge costs a point of health every 600 s.
        Assert.True(FrameDriver.RunUntil(() => Pet.PetDead, 100, 10f));
        Assert.InRange(Time.time, 290f, 311f);
        Assert.Equal(0f, SavedPet().Health);
        var energy = Data.Energy;
        FrameDriver.Run(6, 10f);
        Assert.Equal(energy, Data.Energy);

        Assert.Contains("Your pet has left...", MessageBoxTexts());
        Answer("OK");
        FrameDriver.Run(15);
        Assert.Equal(new[] { "Farewell." }, MessageBoxTexts());
        Answer("OK");
        Assert.True(WaitFor(() => SceneManager.GetActiveScene().name == SceneHandler.EggCreation && !SceneHandler.LoadingScene));
    }
}

public class DesireTests : PetScene
{
    public DesireTests() : base(hungriness: 100, happiness: 100, energy: 100)
    {
    }

    [Fact]
    public void AFullPetAsksForAFoodTakesItAndRefusesAnyOther()
    {
        var foods = ItemManager.Instance.ItemsInfosByType[ItemType.Food];
        foreach (var food in foods)
            Inventory.Instance.AddItem(food.ItemId, 1);
        MenuPet.BtnFood.onClick.Invoke();

        // Every minute awake the pet shows a desire, until one is a food.
        Assert.True(FrameDriver.RunUntil(() => Desires.Openned
            && ItemManager.Instance.ItemsInfos.TryGetValue(Desires.GetCurrentDesireId(), out var item) && item is FoodItemInfo, 3000, 1f));
        var wanted = Desires.GetCurrentDesireId();
        var other = foods.First(f => f.ItemId != wanted).ItemId;

        Data.Hungriness = 100;
        Give(other);
        Assert.Contains("Your pet does not want to eat.", MessageBoxTexts());
        Assert.Equal((1, true), (Inventory.Instance.GetItemQuantity(other), Data.HasState(PetState.RefusingFood)));
        Assert.Contains(Data.Refusals, r => r.DesireType == PetDesireManager.DesireType.Eat);

        // The wanted food is taken even so, and the desire is answered: kindness or malice grows
        // as the pet's leaning was.
        Give(wanted);
        Assert.Equal((0, false), (Inventory.Instance.GetItemQuantity(wanted), Data.HasState(PetState.RefusingFood)));
        Assert.Equal(5f, Data.Kindness + Data.Malice);
        Assert.True(FrameDriver.RunUntil(() => !Desires.Openned, 300));
    }

    [Fact]
    public void ADesireAnsweredTwiceBeforeItClosesCountsOnce()
    {
        var wish = Desires.Desires[PetDesireManager.DesireType.Eat];
        wish.LinkedItemId = 201;
        Desires.OpenDesireManager(wish);
        Inventory.Instance.AddItem(201, 2);
        MenuPet.BtnFood.onClick.Invoke();

        // The second one is given while the wish shows its feedback, still open.
        Give(201);
        Give(201);
        Assert.Equal((0, true), (Inventory.Instance.GetItemQuantity(201), Desires.Openned));
        Assert.Equal(5f, Data.Kindness + Data.Malice);
        Assert.True(FrameDriver.RunUntil(() => !Desires.Openned, 300));
    }
}
