using UnityEngine;
using Xunit;

/// <summary>
/// The pet's life over stand-in time: GameHandler steps the pet it holds once per
/// GLOBAL_TICK_DURATION (10 s); the baby's gauges drain by the tick over their delays (108 s for
/// joy and hunger, 144 s for energy), its weight over 864 s and its growth over the baby age
/// (172800 s).
/// </summary>
public class PetLifeTests : EvoScene
{
    [Fact]
    public void TheHeldPetsGaugesMoveByWholeTicksAsTimePasses()
    {
        MainSceneParts();
        var pet = new PetData { Uid = "p", Name = "P", Health = 100, Happiness = 50, Hungriness = 50, Energy = 50, Weight = 50 };
        GameHandler.Instance.SetPetData(pet);

        FrameDriver.Run(3, 3f);
        Assert.Equal((50f, 50f), (pet.Happiness, pet.Energy));

        // 9 s so far, then 51 more: 6 ticks, 60 s of life.
        FrameDriver.Run(17, 3f);
        Assert.Equal(50 - 60 / 108f, pet.Happiness, 3);
        Assert.Equal(50 - 60 / 108f, pet.Hungriness, 3);
        Assert.Equal(50 - 60 / 144f, pet.Energy, 3);
        Assert.Equal(50 - 60 / 864f, pet.Weight, 3);
        Assert.Equal(60 / 864f, pet.WeightTendency, 3);
        Assert.Equal(100 * 60 / 172800f, pet.Evolution, 4);
        Assert.Equal(100f, pet.Health);
    }
}
