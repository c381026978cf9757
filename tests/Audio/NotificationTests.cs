using System;
using System.Collections.Generic;
using System.Linq;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using UnityEngine;
using Xunit;

/// <summary>
/// NotificationManager over the main scene's parts (EvoScene): what it schedules is read back from
/// the Java calls LocalNotification makes (the engine stand-in records them).
/// </summary>
public class NotificationTests : EvoScene
{
    public NotificationTests()
    {
        MainSceneParts();
        TranslationBase.Instance.ChangeLangage("en");
    }

    [Fact]
    public void GoingToTheBackgroundSchedulesTheComputedNotificationsAndComingBackCancelsThem()
    {
        DateTime now = DateTime.Now;
        Pet(happiness: 50, hungriness: 30, energy: 80, evolution: 40, born: now.AddDays(-3.25), states: 2);
        GardenMissionManager.Instance.Missions().AddRange(new[]
        {
            new GardenMission { Type = "H6", StartDate = now.ToString("o"), Ads = 0 },
            new GardenMission { Type = "H2", StartDate = now.AddMinutes(-30).ToString("o"), Ads = 0 }
        });
        User.Instance.BeautyContestVoteCount = 3;
        User.Instance.BeautyContestVoteStartDate = now.AddHours(-12);

        FrameDriver.Pause(true);
        FrameDriver.Run(2);

        // Sad (40 x 108 s), hungry (20 x 108 s), tired (70 x 144 s): only the soonest is scheduled.
        var held = Scheduled();
        Held(held, 0, 2160, "Rex is hungry");
        Held(held, 1, 64800, "Happy birthday Rex!");
        Held(held, 2, 172800 * 0.6, "Rex can evolve");
        Held(held, 3, 3600, "Rex is ill");
        Held(held, 4, 5400, "Rex is back");
        Held(held, 5, 43200, "Beauty contest");
        int toMonday = ((int) DayOfWeek.Monday - (int) now.DayOfWeek + 7) % 7;
        Held(held, 6, (now.Date.AddDays(toMonday == 0 ? 7 : toMonday) - now).TotalSeconds, "Beauty contest");
        Assert.Equal(7, held.Count);
        Assert.Equal(1, held[0][5]);
        FrameDriver.Pause(false);
        Assert.Empty(Scheduled());

        // With notifications turned off in the settings, going to the background schedules nothing.
        NotificationManager.NotificationEnabled = false;
        FrameDriver.Pause(true);
        FrameDriver.Run(2);
        Assert.Empty(Scheduled());
    }

    [Fact]
    public void TheNotificationTestSceneSchedulesItsOwnOnPauseWhenTheSettingsAllowIt()
    {
        GameHandler.Instance.gameObject.SetActive(false);
        Make<LocalNotifTests>();
        FrameDriver.Pause(true);
        Assert.Equal(new[] { "Pet is yelling 5", "Pet is yelling 20", "Pet is starving !" }, Scheduled().Values.Select(n => (string) n[2]));
    }

    [Fact]
    public void SleepingDeadAndMutedPetsFollowTheirBranches()
    {
        // Asleep with energy 40: no tired reminder, but rested in 60 x 144 s; sound and vibration off.
        NotificationManager.SoundEnabled = false;
        NotificationManager.VibrationEnabled = false;
        Pet(happiness: 50, hungriness: 50, energy: 40, evolution: 100, born: DateTime.Now, states: PetState.Sleeping);
        NotificationManager.CalculateAndPushNotifications();
        FrameDriver.Run(2);
        var held = Scheduled();
        Held(held, 0, 4320, "Rex is sad");
        Held(held, 1, 8640, "Rex is rested");
        Assert.Equal(new object[] { 0, 0, 1 }, new[] { held[0][5], held[0][6], held[0][7] });

        // Rested in 5 x 144 s is not more than 15 minutes away: no reminder.
        Pet(happiness: 50, hungriness: 50, energy: 95, evolution: 100, born: DateTime.Now, states: PetState.Sleeping);
        NotificationManager.CalculateAndPushNotifications();
        FrameDriver.Run(2);
        Assert.DoesNotContain(Scheduled().Values, n => (string) n[2] == "Rex is rested");

        // A dead pet gets nothing.
        Pet(happiness: 50, hungriness: 50, energy: 40, evolution: 40, born: DateTime.Now, states: PetServerState.Dead);
        NotificationManager.CalculateAndPushNotifications();
        FrameDriver.Run(2);
        Assert.Empty(Scheduled());
    }

    private static void Pet(float happiness, float hungriness, float energy, float evolution, DateTime born, int states)
    {
        GameHandler.Instance.SetPetData(new PetData
        {
            Uid = "pet", Name = "Rex", StartDate = born, Happiness = happiness, Hungriness = hungriness,
            Energy = energy, Health = 100, Evolution = evolution, States = new List<int> { states }
        });
    }

    /// <summary>What the notification plug-in holds after the recorded calls: the arguments of each id set and not cancelled.</summary>
    private static Dictionary<int, object[]> Scheduled()
    {
        var held = new Dictionary<int, object[]>();
        foreach (var call in AndroidJavaObject.StaticCalls)
        {
            if (call.Key.EndsWith(".SetNotification"))
                held[(int) call.Value[0]] = call.Value;
            else if (call.Key.EndsWith(".CancelNotification"))
                held.Remove((int) call.Value[0]);
            else if (call.Key.EndsWith(".CancelAll"))
                held.Clear();
        }
        return held;
    }

    private static void Held(Dictionary<int, object[]> held, int id, double seconds, string title)
    {
        Assert.Equal(title, held[id][2]);
        Assert.InRange((long) held[id][1], (long) (seconds - 2) * 1000, (long) (seconds + 2) * 1000);
    }
}
