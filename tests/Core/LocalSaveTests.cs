/*
 * Checks that the account and the held pet come back from the local save after a simulated
 * relaunch, with no server involved. The first test saves the account once. Then, for each of two
 * pets, it saves the pet, snapshots it with Describe, resets the user and blanks the held pet
 * before running the offline start, so only the save can restore them. The second test covers
 * starts with no pet save: egg creation when the saved account holds an item, and no destination
 * plus a connection message when it holds none.
 */
using System;
using System.Linq;
using Xunit;

/// <summary>
/// The local save: the account and the current pet written by SaveManager, then read back by the
/// offline start (LoadLocal) as a new launch would, over the start scene's prefabs (EvoScene).
/// </summary>
public class LocalSaveTests : EvoScene
{
    [Fact]
    public void TheAccountAndEachOfTwoPetsComeBackAsSaved()
    {
        MainSceneParts();
        User.Instance.Name = "Momo";
        User.Instance.Gold = 123;
        User.Instance.Gems = 7;
        User.Instance.SetTutorial(4);
        User.Instance.UnlockEvolution(1, (int)AgeType.GARDEN, 3);
        Inventory.Instance.AddItem(201, 3);
        // Saved once, before the pet loop. Each pass resets the user, so the account checks after
        // the loop show that the last load restored these values.
        SaveManager.Instance.SaveAccount();

        // Quarter and half fractions and a dropping put float and list fields into the round trip.
        // Bibi instead sets Malice and TopRightDecoration, which kiki leaves at their defaults,
        // and has no droppings.
        var kiki = new PetData
        {
            Uid = "kiki", Name = "Kiki", DrarovioTypeId = 1, Age = 2, EvolutionTypeId = 3, StartDate = DateTime.Now.AddDays(-9),
            Health = 80, Happiness = 61.5f, Hungriness = 42, Energy = 33.25f, Evolution = 17, Weight = 12, Beauty = 5, Kindness = 3,
            Background = 1003, BottomLeftDecoration = 502, States = { 5 },
            Skins = { new SerializableSkin { SkinType = SkinType.HEAD, ItemId = 155 } },
            PooPositions = { new SerializableVector3(0.5f, 2f, 0) }
        };
        var bibi = new PetData
        {
            Uid = "bibi", Name = "Bibi", DrarovioTypeId = 2, Age = 1, EvolutionTypeId = 1, StartDate = DateTime.Now.AddDays(-2),
            Health = 55, Happiness = 20, Hungriness = 90, Energy = 70, Evolution = 3.5f, Malice = 8,
            Background = 1008, TopRightDecoration = 503, States = { 1 },
            Skins = { new SerializableSkin { SkinType = SkinType.FACE, ItemId = 170 } }
        };
        foreach (var pet in new[] { kiki, bibi })
        {
            GameHandler.Instance.SetPetData(pet);
            SaveManager.Instance.SavePet();
            // Taken after SavePet, so whatever the save itself changes, SaveDate included, must
            // also come back from the load.
            var saved = Describe(pet);

            // A new launch: nothing in memory but what the save holds.
            User.Instance.Reset();
            // A blank pet, so a match can only come from the loaded save and not from the pet
            // still in memory.
            GameHandler.Instance.SetPetData(new PetData());
            Assert.Equal("game", Load());
            Assert.Equal(saved, Describe(GameHandler.Instance.PetDataController.PetData));
        }

        Assert.Equal(("Momo", 123, 7), (User.Instance.Name, User.Instance.Gold, User.Instance.Gems));
        Assert.True(User.Instance.IsTutorialDone(4));
        Assert.Equal(3, Inventory.Instance.GetItemQuantity(201));
        // Key 1 and the pair come from UnlockEvolution(1, GARDEN, 3), read back as evolution 3
        // with age 4.
        Assert.Equal(new[] { (3, 4) }, User.Instance.CollectionEvolutionEntries[1].Select(e => (e.Evolution, e.Age)));
        Assert.Equal(User.MaxTransfersByGame, User.Instance.TransferSaveEntries[1][3].GameCounts[1]);
    }

    [Fact]
    public void WithoutAPetSaveTheStartGoesToEggCreationAndAnAccountWithoutItemsIsNotUsed()
    {
        MainSceneParts();
        Assert.Null(LocalSaveManager.LoadAccount());
        Assert.Null(LocalSaveManager.LoadPet());
        User.Instance.Name = "Momo";
        Inventory.Instance.AddItem(201, 1);
        SaveManager.Instance.SaveAccount();
        User.Instance.Reset();
        Assert.Equal("egg", Load());
        Assert.Equal("Momo", User.Instance.Name);

        // With its only item removed, the saved account counts as unused: the start reaches
        // neither callback, shows the connection message and leaves the reset name empty.
        Inventory.Instance.RemoveItem(201, 1);
        SaveManager.Instance.SaveAccount();
        User.Instance.Reset();
        Assert.Null(Load());
        Assert.Contains(TranslationBase.Instance.GetTranslationFor("VerifyConnection"), MessageBoxTexts());
        Assert.Equal("", User.Instance.Name);
    }

    /// <summary>
    /// Runs the offline start; says where it went: the game, egg creation, or nowhere yet.
    /// </summary>
    private static string Load()
    {
        // Stays null when neither callback runs before Start returns, which is the "nowhere yet"
        // result.
        string reached = null;
        new LoadLocal(() => reached = "game", () => reached = "egg").Start();
        return reached;
    }

    private static string Describe(PetData p)
    {
        // Dates are compared as ticks so they match exactly. Lists are joined by commas and
        // droppings by X and Y only; for example, kiki's skins give HEAD:155.
        return string.Join("|", p.Uid, p.Name, p.DrarovioTypeId, p.Age, p.EvolutionTypeId, p.StartDate.Ticks, p.SaveDate.Ticks,
            p.Health, p.Happiness, p.Hungriness, p.Energy, p.Evolution, p.Weight, p.Beauty, p.Kindness, p.Malice,
            p.Background, p.BottomLeftDecoration, p.TopRightDecoration, string.Join(",", p.States),
            string.Join(",", p.Skins.Select(s => s.SkinType + ":" + s.ItemId)),
            string.Join(",", p.PooPositions.Select(v => v.X + ":" + v.Y)));
    }
}
