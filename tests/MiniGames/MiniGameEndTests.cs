/*
 * Drives the end of a whack-a-mole round and checks what it pays, raises and saves. Started builds
 * the end dialog prefab's parts, partly by reflection, starts the saved level and overwrites the
 * player's money and the round's coins and score, so each test starts from known numbers. After
 * OnGameOver, Dialog waits for the end dialog, sums the rewards of the achievements complete at
 * that moment, then steps one frame. The tests compare User and the in-memory save against
 * LocalSaveManager.LoadAccount, read back through SavedWam. The second class checks the energy a
 * pet needs before the mini-game scene opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

public class MiniGameEndTests : ArcadeScene
{
    /// <summary>
    /// Key for both MiniGameLibrary.GetMiniGameView and the persisted MiniGameSaves lookup, so the
    /// in-memory and saved views describe the same game.
    /// </summary>
    private const int WamId = 6;

    private static MiniGameView Wam
    {
        get { return MiniGameLibrary.Instance.GetMiniGameView(WamId); }
    }

    /// <summary>
    /// Whack-a-mole started at this level, which is the saved one (its gifts open), with the end
    /// dialog prefab's canvas, money panel, fading groups, pet, effects and achievement cards, and
    /// the sound; the player holds 1000 gold, 50 gems and no token, and the round has made 40
    /// coins and 300 points.
    /// </summary>
    private static CommonMiniGameHandler Started(int level)
    {
        // Turned on before the scene is built so the end sequence writes the account that the
        // tests later reload with LocalSaveManager.LoadAccount.
        SaveManager.Instance.SaveEnabled = true;
        WamScene(level);
        // Set after WamScene so the started level and the saved level match; the theory's
        // level-after numbers assume the win is of the saved level.
        Wam.Save.Level = level;
        // Both gift dates are moved one day back; the theory's gift gold and gift gems
        // expectations depend on these gifts being open.
        Wam.Save.Level5Date = Wam.Save.Level10Date = DateTime.Now.AddDays(-1);
        var end = ((GameObject)Resources.Load("Prefabs/MiniGameEndDialog")).GetComponent<MiniGameEndDialogController>();
        end.ChildCanvas = Child(end.gameObject, "Canvas", typeof(Canvas)).GetComponent<Canvas>();
        end.UiMoneyController = Wire(Child(end.gameObject, "Money", typeof(CanvasGroup)).AddComponent<UiMoneyController>());
        // Each public CanvasGroup field gets a child named after it, so every fading group the
        // dialog holds exists without listing them here.
        foreach (var field in typeof(MiniGameEndDialogController).GetFields().Where(f => f.FieldType == typeof(CanvasGroup)))
            field.SetValue(end, Child(end.gameObject, field.Name, typeof(CanvasGroup)).GetComponent<CanvasGroup>());
        end.PetAnim = Child(end.gameObject, "Pet").AddComponent<PetAnimationHandler>();
        // Each private SerializeField gets a prefab named after it: a plain GameObject for
        // GameObject fields, and for any other type a prefab carrying a ParticleSystem.
        foreach (var field in typeof(MiniGameEndDialogController).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.IsDefined(typeof(SerializeField))))
            field.SetValue(end, field.FieldType == typeof(GameObject) ? Prefab(field.Name) : Prefab(field.Name, typeof(ParticleSystem)).GetComponent<ParticleSystem>());
        end.AchievementView1 = AchievementView(end.gameObject);
        end.AchievementView2 = AchievementView(end.gameObject);
        end.AchievementView3 = AchievementView(end.gameObject);
        new GameObject("AudioManager") { tag = "AudioManager" }.AddComponent<Pelnerix.OMG.Audio.AudioManager>();
        TapToStart();

        // Set after TapToStart, so the totals asserted later start from exactly 1000 gold, 50 gems
        // and 0 tokens, whatever starting the round did.
        User.Instance.Gold = 1000;
        User.Instance.Gems = 50;
        User.Instance.Tokens = 0;
        var common = CommonMiniGameHandler.Instance;
        common.Coins = 40;
        common.Score = 300;
        return common;
    }

    /// <summary>
    /// The end dialog once it is there, with the rewards of the achievements complete at that
    /// time, then started.
    /// </summary>
    private static MiniGameEndDialogController Dialog(out int rewards)
    {
        Assert.True(FrameDriver.RunUntil(() => Object.FindObjectOfType<MiniGameEndDialogController>() != null, 300));
        // Summed before the next frame because a completed achievement's slot is then given to a
        // new one, and a later sum would miss its reward.
        rewards = Wam.Save.CurrentAchievements.Select(AchievementManager.Instance.GetAchievement).Where(a => a.IsComplete()).Sum(a => a.RewardValue);
        FrameDriver.Step();
        return Object.FindObjectOfType<MiniGameEndDialogController>();
    }

    private static com.evlefen.LocalSave.PbLocalSave.Types.PbAccount.Types.MiniGameSave SavedWam()
    {
        // Single throws unless exactly one saved mini-game carries this id.
        return LocalSaveManager.LoadAccount().MiniGameSaves.Single(s => s.Id == WamId);
    }

    [Theory]
    [InlineData(4, 100, 0, 5)]
    [InlineData(9, 0, 5, 0)]
    public void AWinOfTheSavedLevelPaysCoinsAchievementsAndTheLevelGiftRaisesTheLevelAndSaves(int level, int giftGold, int giftGems, int levelAfter)
    {
        var common = Started(level);
        Wam.ActivateAchievements();
        // Kept low so the round's score of 300 becomes the new best score.
        Wam.Save.BestScore = 10;
        var done = AchievementManager.Instance.GetAchievement(Wam.Save.CurrentAchievements[0]);
        // Filling the first current achievement completes it, so its reward must appear in the
        // gold and its slot must change.
        done.Value = done.MaxValue;

        common.OnGameOver(true);
        int rewards;
        var dialog = Dialog(out rewards);
        Assert.True(dialog.Win && rewards >= done.RewardValue && dialog.Score > 10);

        // Coins and completed achievements in gold, the gift of level 5 (100 gold) or 10 (5 gems), a token.
        Assert.Equal((1000 + (int)dialog.Coins + rewards + giftGold, 50 + giftGems, 1), (User.Instance.Gold, User.Instance.Gems, User.Instance.Tokens));
        // The row for level 9 expects a saved level of 0 afterwards, the row for level 4 expects
        // 5.
        Assert.Equal((levelAfter, dialog.Score), (Wam.Save.Level, Wam.Save.BestScore));
        // The completed achievement gives its slot to a new one.
        Assert.Equal(3, Wam.Save.CurrentAchievements.Count);
        Assert.DoesNotContain(done.Id, Wam.Save.CurrentAchievements);

        // Reloaded from storage, so these checks cover what was written, not only the in-memory
        // User.
        var saved = LocalSaveManager.LoadAccount();
        Assert.Equal((User.Instance.Gold, User.Instance.Gems, 1), (saved.Gold, saved.Gems, saved.Tokens));
        Assert.Equal((levelAfter, dialog.Score), (SavedWam().Level, SavedWam().BestScore));
        Assert.Equal(Wam.Save.CurrentAchievements, SavedWam().Achievements);
    }

    [Fact]
    public void ALossEndedFromTheRetryPaysTheCoinsButKeepsTheLevelAndTheBestScore()
    {
        var common = Started(4);
        // Far above the round's 300, so a kept best score shows the loss did not overwrite it.
        Wam.Save.BestScore = 100000;

        // The first loss offers a retry; the player turns it down.
        common.OnGameOver(false);
        Assert.True(FrameDriver.RunUntil(() => Object.FindObjectOfType<RelaunchHandler>() != null, 300));
        // Declining the retry is what leads on to the end dialog here.
        Object.FindObjectOfType<RelaunchHandler>().Cancel();
        int rewards;
        var dialog = Dialog(out rewards);
        Assert.False(dialog.Win);

        // A loss still pays coins and achievement rewards but no token.
        Assert.Equal((1000 + (int)dialog.Coins + rewards, 50, 0), (User.Instance.Gold, User.Instance.Gems, User.Instance.Tokens));
        Assert.Equal((4, 100000L), (Wam.Save.Level, Wam.Save.BestScore));
        Assert.Equal((User.Instance.Gold, 4, 100000L), (LocalSaveManager.LoadAccount().Gold, SavedWam().Level, SavedWam().BestScore));
    }

    [Fact]
    public void TheEndDialogsAchievementBarCountsFromTheValueBeforeTheRound()
    {
        // The round is picked on the game's map; the achievement stands half way.
        Make<ScreenFader>();
        // Of the non-mask achievements, the one with the largest MaxValue; with a MaxValue of 10,
        // before is 5.
        var achievement = Wam.Save.CurrentAchievements.Select(AchievementManager.Instance.GetAchievement).Where(a => !a.IsMask).OrderBy(a => a.MaxValue).Last();
        int before = achievement.Value = achievement.MaxValue / 2;
        // Picking the round from the map loads the scene; the wait lasts until loading ends.
        GameHandler.Instance.SelectMiniGame(WamId, 4);
        Assert.True(WaitFor(() => !SceneHandler.LoadingScene));
        var common = Started(4);
        // Raised after the start, so the round ends one above before: with before 5, the bar must
        // stop on 6 and never show less than 5.
        achievement.Value++;

        common.OnGameOver(true);
        int rewards;
        var dialog = Dialog(out rewards);
        var views = new[] { dialog.AchievementView1, dialog.AchievementView2, dialog.AchievementView3 };
        var shown = new List<int>();
        Assert.True(FrameDriver.RunUntil(() =>
        {
            // Reads the leading number of the progression text each frame until the close canvas
            // is fully shown.
            shown.AddRange(views.Where(v => v.AchievementId == achievement.Id).Select(v => int.Parse(v.ProgressionText.text.Split(' ')[0])));
            return dialog.CloseCanvas.alpha == 1;
        }, 900));
        Assert.Equal(before + 1, shown.Last());
        Assert.True(shown.Min() >= before);
    }

    [Fact]
    public void TheEndDialogsAchievementRowsShowTheirTexts()
    {
        var common = Started(4);
        Wam.Save.CurrentAchievements.Clear();
        Wam.Save.CurrentAchievements.AddRange(new[] { 700, 701, 702 });
        // The three ids replace the saved ones before ActivateAchievements runs, so the rows show
        // these achievements.
        Wam.ActivateAchievements();

        common.OnGameOver(true);
        int rewards;
        var dialog = Dialog(out rewards);
        Assert.True(FrameDriver.RunUntil(() => dialog.CloseCanvas.alpha == 1, 900));
        var texts = new[] { dialog.AchievementView1, dialog.AchievementView2, dialog.AchievementView3 }.ToDictionary(v => v.AchievementId, v => v.Description.text);
        Assert.Equal("Score 300 points in Whack-a-mole.", texts[700]);
        Assert.Equal("Whack 3 shielded moles.", texts[701]);
        Assert.Equal("Whack 5 hurried moles.", texts[702]);
    }

    [Fact]
    public void ASaveWithFewerThanThreeAchievementsStillStartsOnATap()
    {
        // The save lists one achievement: the intro has none to show, a tap starts the level.
        Wam.Save.CurrentAchievements.RemoveRange(1, 2);
        var common = Started(4);
        Assert.Equal(4, common.Level);
    }

    [Fact]
    public void AReplayedLevelFiveWinShowsNoGiftItDidNotGive()
    {
        // Level 5 was passed already; the player wins level 5 (index 4) again.
        var common = Started(4);
        // Set to 5 after the start of index 4, so this win is a replay and owes no level-5 gift.
        Wam.Save.Level = 5;

        common.OnGameOver(true);
        int rewards;
        var dialog = Dialog(out rewards);
        Assert.True(FrameDriver.RunUntil(() => dialog.CloseCanvas.alpha == 1, 900));
        // Extra frames give any gift animation time to run before its group's alpha and the gold
        // are read.
        FrameDriver.Run(150);
        Assert.Equal((1000 + (int)dialog.Coins + rewards, 0), (User.Instance.Gold, User.Instance.Tokens));
        Assert.Equal(0f, dialog.GiftCanvasGroup.alpha);
        Assert.Equal(User.Instance.Gold.ToString(), dialog.UiMoneyController.KamaText.text);
    }
}

public class MiniGameEndEnergyTests : PetScene
{
    /// <summary>
    /// Starts the pet with 4 energy, one below what the mini-games need here.
    /// </summary>
    public MiniGameEndEnergyTests() : base(energy: 4)
    {
    }

    [Fact]
    public void APetWithLessEnergyThanAGameTakesIsTooTiredToPlayOtherwiseTheMiniGamesOpen()
    {
        // Half the mini-games' energy (10 at most) is needed: 4 is refused, 5 is enough.
        Pet.PlayWithoutAngrinessCheck();
        Assert.Contains("Pet is too tired to play.", MessageBoxTexts());
        FrameDriver.Run(90);
        // After 90 frames the active scene must still not be the mini-game.
        Assert.NotEqual(SceneHandler.MiniGame, SceneManager.GetActiveScene().name);

        // 5 is the lowest energy the test expects to be accepted.
        Data.Energy = 5;
        Pet.PlayWithoutAngrinessCheck();
        Assert.True(WaitFor(() => SceneManager.GetActiveScene().name == SceneHandler.MiniGame && !SceneHandler.LoadingScene));
    }
}
