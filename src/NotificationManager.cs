/*
 * Rebuilds all scheduled local notifications for the pet from its current state. A pass snapshots
 * the enabled, sound and vibration settings, then cancels the ids used by the previous pass. It
 * then computes delays in seconds for needs, death, birthday, evolution, illness, garden missions
 * and the beauty contest, and sends each one through its delegate. Every send takes the next id
 * from a counter that restarts at 0. At the end the counter is saved via MainThread.Call, so the
 * next pass knows how many ids to cancel, and a flag blocks a new pass until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using UnityEngine;

/// <summary>
/// Calculate and distribute to each notification category
/// </summary>
public class NotificationManager
{
	#region Static Attributes
	/// <summary>
	/// Each delegate defaults to a private sender that schedules one LocalNotification with the
	/// next id; the fields are public and writable, so replacing one changes that event in every
	/// later pass.
	/// </summary>
	public static System.Action<long> OnSad = OnSadAction;
	public static System.Action<long> OnHungry = OnHungryAction;
	public static System.Action<long> OnTired = OnTiredAction;
	public static System.Action<long> OnRested = OnRestedAction;
	public static System.Action<long> OnDead = OnDeadAction;
	public static System.Action<long> OnEvolution = OnEvolutionAction;
	public static System.Action<long> OnBirthday = OnBirthdayAction;
	public static System.Action<long> OnIll = OnIllAction;
	public static System.Action<long> OnMissionFinished = OnMissionFinishedAction;
	public static System.Action<long> OnBeautyContestVoteRefill = OnBeautyContestVoteRefillAction;
	public static System.Action<long> OnBeautyContestVoteEnd = OnBeautyContestVoteEndAction;
	#endregion Static Attributes

	#region Protected Properties
	/// <summary>
	/// Next notification id for the running pass; reset to 0 at its start and incremented by every
	/// send, so after n sends it holds n.
	/// </summary>
	private static int _currentIdTmp;
	
	/// <summary>
	/// Persisted id count from the last finished pass, 0 when the key was never written.
	/// </summary>
	private static int CurrentId
	{
		get
		{
			return PlayerPrefs.HasKey("notification.last.id") ? PlayerPrefs.GetInt("notification.last.id") : 0;
		}
		set
		{
			PlayerPrefs.SetInt("notification.last.id", value);
		}
	}
	#endregion Protected Properties

	#region Public Properties
	public static bool PushSoundEnable;
	public static bool PushAllowed;
	public static bool PushVibrationEnable;
	/// <summary>
	/// Set at the start of a pass and cleared only by SetCurentId, so a pass started before that
	/// call returns immediately without cancelling or scheduling anything.
	/// </summary>
	private static bool _alreadyNotifying = false;
	/// <summary>
	/// Inclusive upper bound of the ids cancelled by CancelNotificationsThread, copied from
	/// CurrentId before each pass.
	/// </summary>
	private static int _maxId = 0;

	public static bool SoundEnabled
	{
		get
		{
			// A missing key reads as enabled, so these settings count as on until explicitly set
			// to false.
			return !PlayerPrefs.HasKey("sound.enabled") || (PlayerPrefs.GetInt("sound.enabled") == 1);
		}
		set
		{
			PlayerPrefs.SetInt("sound.enabled", value ? 1 : 0);
		}
	}

	public static bool NotificationEnabled
	{
		get
		{
			return !PlayerPrefs.HasKey("notification.enabled") || (PlayerPrefs.GetInt("notification.enabled") == 1);
		}
		set
		{
			PlayerPrefs.SetInt("notification.enabled", value ? 1 : 0);
		}
	}

	public static bool VibrationEnabled
	{
		get
		{
			return !PlayerPrefs.HasKey("vibration.enabled") || (PlayerPrefs.GetInt("vibration.enabled") == 1);
		}
		set
		{
			PlayerPrefs.SetInt("vibration.enabled", value ? 1 : 0);
		}
	}
	#endregion Public Properties

	#region Public methods
	/// <summary>
	/// Runs a pass synchronously on the calling thread after copying the PlayerPrefs settings into
	/// the Push fields.
	/// </summary>
	public static void CalculateAndPushNotifications()
	{
		_maxId = CurrentId;
		PushAllowed = NotificationEnabled;
		PushSoundEnable = SoundEnabled;
		PushVibrationEnable = VibrationEnabled;
		CalculateAndPushNotifOnThread(null);
	}

	/// <summary>
	/// Same as CalculateAndPushNotifications, but the pass runs on a thread-pool thread;
	/// PlayerPrefs is read here first, so the worker only reads the static copies.
	/// </summary>
	public static void CalculateAndPushNotificationsThread()
	{
		_maxId = CurrentId;
		PushAllowed = NotificationEnabled;
		PushSoundEnable = SoundEnabled;
		PushVibrationEnable = VibrationEnabled;
		System.Threading.ThreadPool.QueueUserWorkItem(CalculateAndPushNotifOnThread);
	}

	private static void CalculateAndPushNotifOnThread(object state)
	{
		// Avoid executing twice if periodic event is triggered after a OnApplicationPause
		if (_alreadyNotifying)
		{
			return;
		}
		_alreadyNotifying = true;
		// Cancels ids 0 through _maxId, the ids from the previous pass, before new ones are issued
		// from 0.
		CancelNotificationsThread();

		PetDataController petDataController = GameHandler.Instance.PetDataController;
		_currentIdTmp = 0;

		// With no pet data, a dead pet or notifications disabled, nothing is scheduled and the
		// saved count becomes 0.
		if (petDataController.PetData != null && !petDataController.HasState(PetServerState.Dead) && PushAllowed)
		{
			float sadDelay = petDataController.SadDelay();
			float hungryDelay = petDataController.HungryDelay();
			float tiredDelay = petDataController.TiredDelay();

			List<KeyValuePair<float, Action>> callBacks = new List<KeyValuePair<float, Action>>()
			{
				new KeyValuePair<float, Action>(sadDelay, delegate
				{
					OnSad(Mathf.RoundToInt(sadDelay));
				}),
				new KeyValuePair<float, Action>(hungryDelay, delegate
				{
					OnHungry(Mathf.RoundToInt(hungryDelay));
				}),
				new KeyValuePair<float, Action>(tiredDelay, delegate
				{
					OnTired(Mathf.RoundToInt(tiredDelay));
				})
			};

			// Only the soonest of the three needs is scheduled: with sad 120, hungry 30 and tired
			// -5, tired is filtered out and hungry fires at 30 s.
			KeyValuePair<float, Action> first = callBacks
			                                    .Where(pair => pair.Key > 0)
												.OrderBy(pair => pair.Key)
			                                    .FirstOrDefault();

			// When no delay is positive, FirstOrDefault yields the default pair with a null Value,
			// which this comparison detects so nothing is invoked.
			if (!first.Equals(new KeyValuePair<float, Action>()))
			{
				first.Value();
			}

			var restedDelay = petDataController.RestedDelay();
			if (restedDelay > TimeSpan.FromMinutes(15).TotalSeconds)
			{
				OnRested(Mathf.RoundToInt(restedDelay));
			}

			float deadDelay = petDataController.DeadDelay();
			if (deadDelay > 0)
			{
				OnDead(Mathf.RoundToInt(deadDelay));
			}

			DateTime birthday = petDataController.StartDate;
			TimeSpan span = DateTime.Now - birthday;
			// The fractional part of the days since StartDate is how far into the current day-long
			// cycle the pet is, so 1 minus it is the time to the next whole-day mark: 10.25 days
			// elapsed gives 0.75 days, 64800 s.
			double remainingHours = span.TotalDays - Math.Truncate(span.TotalDays);
			double durationDif = 1 - remainingHours;
			float birthdaySec = (float) TimeSpan.FromDays(durationDif).TotalSeconds;
			if (birthdaySec > 0)
			{
				OnBirthday(Mathf.RoundToInt(birthdaySec));
			}

			// Remaining evolution scaled from the age duration, then reduced by the growth factor:
			// duration 1000, max 100 and evolution 40 give 600, and a factor of 0.25 leaves 450.
			float evolutionDelay = petDataController.CurrentLocalEvolution.GetAge().Duration * (PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE - petDataController.Evolution) / 100f;
			evolutionDelay -= evolutionDelay * petDataController.GetGrowthFactor();

			if (evolutionDelay > 0)
			{
				OnEvolution(Mathf.RoundToInt(evolutionDelay));
			}

			if (petDataController.IsSick())
			{
				OnIll(3600);
			}

			// Only the mission with the earliest EndDate is considered. If it has already ended,
			// no mission notification is scheduled even when later missions remain; an empty list
			// gives -1.
			GardenMission missionFinished = GardenMissionManager.Instance.Missions().OrderBy(GardenMissionExtension.EndDate).FirstOrDefault();
			double missionRemaining = missionFinished != null ? (missionFinished.EndDate() - DateTime.Now).TotalSeconds : -1;
			if (missionRemaining > 0)
			{
				OnMissionFinished(Mathf.RoundToInt((float) missionRemaining));
			}

			// Beauty contest
			if (User.Instance.BeautyContestVoteCount < PetSettingsHandler.Instance.PetSettings.BeautyContestVoteCount)
			{
				// The refill is scheduled one day after the recorded vote start date, only while
				// the user's count is below the configured count and that moment is still ahead.
				var refillAt = User.Instance.BeautyContestVoteStartDate.AddDays(1);
				if (refillAt > DateTime.Now)
				{
					OnBeautyContestVoteRefill((long)(refillAt - DateTime.Now).TotalSeconds);
				}
			}
			// Beauty contest start on monday
			var beautyEndAt = DateTime.Now.Previous(DayOfWeek.Monday);
			// Truncates to midnight, so the end moment is the start of the day returned by
			// Next(Monday) from that date; this one is sent without checking that the remaining
			// time is positive.
			beautyEndAt = new DateTime(beautyEndAt.Year, beautyEndAt.Month, beautyEndAt.Day);
			var remainingEnd = beautyEndAt.Next(DayOfWeek.Monday) - DateTime.Now;
			OnBeautyContestVoteEnd((long) remainingEnd.TotalSeconds);
		}

		// The id count is stored and the guard cleared through MainThread.Call, so a new pass
		// stays blocked until that call has run.
		MainThread.Call(SetCurentId);
	}

	public static void SetCurentId()
	{
		CurrentId = _currentIdTmp;
		_alreadyNotifying = false;
	}

	public static void CancelNotifications()
	{
		LocalNotification.DeleteAllNotifications();
		_maxId = CurrentId;
		CurrentId = 0;
	}

	private static void CancelNotificationsThread()
	{
		for (int idTest = 0; idTest <= _maxId; ++idTest)
		{
			LocalNotification.CancelNotification(idTest);
		}
	}
	#endregion Public methods

	#region Static method
	private static void OnSadAction(long t)
	{
		// Pet-related senders pass the pet name into the title translation; the two beauty contest
		// senders use titles without it.
		LocalNotification.SendNotification(_currentIdTmp++, t, TranslationBase.Instance.GetTranslationFor("NotificationSadTitle", GameHandler.Instance.PetDataController.Name), TranslationBase.Instance.GetTranslationFor("NotificationSadMessage"), true, true, true);
	}

	private static void OnHungryAction(long t)
	{
		LocalNotification.SendNotification(_currentIdTmp++, t, TranslationBase.Instance.GetTranslationFor("NotificationHungryTitle", GameHandler.Instance.PetDataController.Name), TranslationBase.Instance.GetTranslationFor("NotificationHungryMessage"), true, true, true);
	}

	private static void OnTiredAction(long t)
	{
		LocalNotification.SendNotification(_currentIdTmp++, t, TranslationBase.Instance.GetTranslationFor("NotificationTiredTitle", GameHandler.Instance.PetDataController.Name), TranslationBase.Instance.GetTranslationFor("NotificationTiredMessage"), true, true, true);
	}

	private static void OnRestedAction(long t)
	{
		LocalNotification.SendNotification(_currentIdTmp++, t, TranslationBase.Instance.GetTranslationFor("NotificationRestedTitle", GameHandler.Instance.PetDataController.Name), TranslationBase.Instance.GetTranslationFor("NotificationRestedMessage"), true, true, true);
	}

	private static void OnDeadAction(long t)
	{
		LocalNotification.SendNotification(_currentIdTmp++, t, TranslationBase.Instance.GetTranslationFor("NotificationDeadTitle", GameHandler.Instance.PetDataController.Name), TranslationBase.Instance.GetTranslationFor("NotificationDeadMessage"), true, true, true);
	}

	private static void OnEvolutionAction(long t)
	{
		LocalNotification.SendNotification(_currentIdTmp++, t, TranslationBase.Instance.GetTranslationFor("NotificationEvolutionTitle", GameHandler.Instance.PetDataController.Name), TranslationBase.Instance.GetTranslationFor("NotificationEvolutionMessage"), true, true, true);
	}

	private static void OnBirthdayAction(long t)
	{
		LocalNotification.SendNotification(_currentIdTmp++, t, TranslationBase.Instance.GetTranslationFor("NotificationBirthdayTitle", GameHandler.Instance.PetDataController.Name), TranslationBase.Instance.GetTranslationFor("NotificationBirthdayMessage"), true, true, true);
	}

	private static void OnIllAction(long t)
	{
		LocalNotification.SendNotification(_currentIdTmp++, t, TranslationBase.Instance.GetTranslationFor("NotificationIllTitle", GameHandler.Instance.PetDataController.Name), TranslationBase.Instance.GetTranslationFor("NotificationIllMessage"), true, true, true);
	}

	private static void OnMissionFinishedAction(long t)
	{
		LocalNotification.SendNotification(_currentIdTmp++, t, TranslationBase.Instance.GetTranslationFor("NotificationGardenMissionTitle", GameHandler.Instance.PetDataController.Name), TranslationBase.Instance.GetTranslationFor("NotificationGardenMissionMessage"), true, true, true);
	}
	
	private static void OnBeautyContestVoteRefillAction(long t)
	{
		LocalNotification.SendNotification(_currentIdTmp++, t, TranslationBase.Instance.GetTranslationFor("NotificationBeautyContestRefillTitle"), TranslationBase.Instance.GetTranslationFor("NotificationBeautyContestRefillMessage"), true, true, true);
	}
	
	private static void OnBeautyContestVoteEndAction(long t)
	{
		LocalNotification.SendNotification(_currentIdTmp++, t, TranslationBase.Instance.GetTranslationFor("NotificationBeautyContestEndTitle"), TranslationBase.Instance.GetTranslationFor("NotificationBeautyContestEndMessage"), true, true, true);
	}
	#endregion Static method
}
