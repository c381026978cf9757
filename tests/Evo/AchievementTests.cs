/*
 * Drives the achievement manager built by EvoScene through events, its collection page and a
 * reloaded save, for a new offline account. The first test follows a mini-game's drawn
 * achievements from event values to completion, the notice and the saved account. The second
 * completes a world achievement by an account event, shows it on the collection page and collects
 * its gold once. The third checks the distinct-games counter and how a loaded save restores
 * collected and in-progress values. Each test reads live state through AchievementManager.Instance
 * and disk state through LocalSaveManager.LoadAccount.
 */
using System.Collections.Generic;
using System.Linq;
using com.evlefen.LocalSave;
using UnityEngine;
using Xunit;
using PbAccount = com.evlefen.LocalSave.PbLocalSave.Types.PbAccount;

public class AchievementTests : EvoScene
{
    [Fact]
    public void MiniGameEventRaisesItsDrawnAchievementWhichCompletesOnceAndIsSaved()
    {
        var manager = AchievementManager.Instance;
        var snake = MiniGameLibrary.Instance.GetMiniGameView(1);
        var drawn = snake.Save.CurrentAchievements.Select(manager.GetAchievementData).ToList();
        // Three of the Snake's own achievements (ids 200-299), one of each difficulty.
        Assert.Equal(3, drawn.Count);
        Assert.All(drawn, d => Assert.InRange(d.Id, 200, 299));
        Assert.Equal(3, drawn.Select(d => d.AchievementDifficulty).Distinct().Count());

        // The drawn achievements are activated before any value is sent to them.
        snake.ActivateAchievements();
        // Of the drawn achievements sharing the first one's event, the one with the smallest
        // MaxValue is taken, so it is the first that event can complete.
        var target = drawn.Where(d => d.Event == drawn[0].Event).OrderBy(d => d.MaxValue).First();
        var achievement = manager.GetAchievement(target.Id);

        // Updates add to the value: with a MaxValue of 10, sending 9 leaves it one short, with no
        // completion and no notice.
        manager.UpdateAchievementValue(target.Event, target.MaxValue - 1);
        Assert.False(achievement.IsComplete());
        Assert.False(manager.AchievementView.gameObject.activeSelf);

        // Adding 1 reaches MaxValue exactly, which completes it and opens the notice for this id.
        manager.UpdateAchievementValue(target.Event, 1);
        Assert.True(achievement.IsComplete());
        Assert.True(manager.AchievementView.gameObject.activeSelf);
        Assert.Equal(target.Id, manager.AchievementView.AchievementId);

        // Complete, it moves no more, and its notice shows once.
        manager.UpdateAchievementValue(target.Event, 5);
        // With a MaxValue of 10, the extra 5 leaves the value at 10 rather than 15.
        Assert.Equal(target.MaxValue, achievement.Value);
        // After 120 frames the notice has closed, and the extra update did not reopen it.
        FrameDriver.Run(120);
        Assert.False(manager.AchievementView.gameObject.activeSelf);

        // The account is saved within 20 s of a change.
        FrameDriver.Run(20 * 30);
        var saved = LocalSaveManager.LoadAccount();
        Assert.Contains(saved.Achievements, a => a.Id == target.Id && a.Value == target.MaxValue);
        // The mini-game's save keeps the drawn ids in the order they were drawn.
        Assert.Equal(drawn.Select(d => d.Id), saved.MiniGameSaves.Single(s => s.Id == 1).Achievements);
    }

    [Fact]
    public void AccountEventCompletesWorldAchievementWhoseRewardIsCollectedOnce()
    {
        var manager = AchievementManager.Instance;
        manager.SetAchievementValue(AchievementEvent.DressPet, 1);
        var dressed = manager.GetAchievementDatasByType(AchievementType.WORLD).Single(d => d.Event == AchievementEvent.DressPet);
        // Exactly one world achievement is completed and waiting to be collected.
        Assert.Equal(new[] { dressed.Id }, manager.GetCompletedWorldAchievement().Select(d => d.Id));

        // The collection's achievement page: one card per world achievement, easy ones shown.
        var panel = Wire(Inactive("Achievements").AddComponent<CollectionAchievmentPanel>());
        var card = Wire(Prefab("AchievementCard").AddComponent<CollectionAchievementView>());
        // Wire fills only plain UI fields, so the card's nested achievement view is built with
        // EvoScene's helper.
        card.achievmentView = AchievementView(card.gameObject);
        panel.CollectionViewPrefab = card.gameObject;
        panel.gameObject.SetActive(true);
        // Inactive cards are included, so every card the panel made is counted.
        var cards = panel.ListParent.GetComponentsInChildren<CollectionAchievementView>(true);
        Assert.Equal(manager.GetAchievementDatasByType(AchievementType.WORLD).Count, cards.Length);
        var dressedCard = cards.Single(c => c.data.Id == dressed.Id);
        Assert.True(dressedCard.Cadeau.activeSelf);
        Assert.All(cards.Where(c => c != dressedCard), c => Assert.False(c.Cadeau.activeSelf));
        int easy = cards.Count(c => c.data.AchievementDifficulty == AchievementDifficulty.EASY);
        // The text counts completed cards over easy ones, padded to two digits: with 12 easy cards
        // it reads "01/12".
        Assert.Equal(string.Format("01/{0:D2}", easy), panel.CompletionText.text);

        dressedCard.CollectReward();
        // The new account starts with no gold, so its gold equals the reward.
        Assert.Equal(dressed.RewardValue, User.Instance.Gold);
        Assert.True(manager.GetAchievement(dressed.Id).IsCollected());
        Assert.False(dressedCard.Cadeau.activeSelf);

        // Collected, the event does not complete it again: nothing more to collect.
        manager.SetAchievementValue(AchievementEvent.DressPet, 1);
        Assert.Empty(manager.GetCompletedWorldAchievement());
        var saved = LocalSaveManager.LoadAccount();
        Assert.Equal(dressed.RewardValue, saved.Gold);
        // A collected achievement is stored with the value -1.
        Assert.Contains(saved.Achievements, a => a.Id == dressed.Id && a.Value == -1);
    }

    [Fact]
    public void DistinctGamesCountOnceEachAndLoadedMiniGameRewardsCanBeEarnedAgain()
    {
        var manager = AchievementManager.Instance;
        var everyGame = manager.GetAchievementDatasByType(AchievementType.WORLD).Single(d => d.Event == AchievementEvent.MiniGameLevel5Distinct);
        // Game 3 is sent twice but counts once, so these eight calls reach only seven distinct
        // games (0 to 6), and the achievement stays open.
        foreach (var game in new[] { 0, 1, 2, 3, 3, 4, 5, 6 })
            manager.UpdateAchievementValue(AchievementEvent.MiniGameLevel5Distinct, game);
        Assert.False(manager.GetAchievement(everyGame.Id).IsComplete());
        // Game 7, the eighth distinct game, completes it.
        manager.UpdateAchievementValue(AchievementEvent.MiniGameLevel5Distinct, 7);
        Assert.True(manager.GetAchievement(everyGame.Id).IsComplete());

        // A save where a world and a mini-game reward were collected (-1): the mini-game one starts
        // over, the world one stays collected.
        var account = new PbAccount { Uid = "player" };
        account.Achievements.Add(new PbAccount.Types.Achievement { Id = everyGame.Id, Value = -1 });
        // Id 200 lies in the Snake's range, so its collected -1 is loaded back as 0.
        account.Achievements.Add(new PbAccount.Types.Achievement { Id = 200, Value = -1 });
        // An in-progress value is loaded unchanged.
        account.Achievements.Add(new PbAccount.Types.Achievement { Id = 201, Value = 2 });
        User.Instance.FromLocal(account, new List<SerializedItem>());
        Assert.True(manager.GetAchievement(everyGame.Id).IsCollected());
        Assert.Equal(0, manager.GetAchievement(200).Value);
        Assert.Equal(2, manager.GetAchievement(201).Value);
    }
}
