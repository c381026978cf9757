/*
 * A test component for local notifications. Leaving the app, by pausing it or by quitting with
 * Escape, schedules three notifications, and returning to the app cancels them all.
 */
using UnityEngine;

public class LocalNotifTests : MonoBehaviour
{
	private int CurrentId
	{
		// The counter is kept in PlayerPrefs, so ids keep rising across runs; a missing key reads
		// as 0.
		get { return PlayerPrefs.GetInt("notifId"); }
		set { PlayerPrefs.SetInt("notifId", value); }
	}

	private void Start()
	{
	
	}
	
	private void Update()
	{
		if (Input.GetKey(KeyCode.Escape))
		{
			Application.Quit();
		}
	}
	
	private void OnApplicationQuit()
	{
		UnityEngine.Debug.Log("Application quit ");
		Test();
	}
	
	private void OnApplicationPause(bool pause)
	{
		UnityEngine.Debug.Log("phone");
		if (pause)
		{
			UnityEngine.Debug.Log("Application paused");
			Test();
		}
		else
		{
			UnityEngine.Debug.Log("Application unpaused");
			CancelAll();
		}
	}
	
	public void Test()	
	{
		// SendNotification reads the settings' copies, which the notification pass otherwise takes.
		NotificationManager.PushAllowed = NotificationManager.NotificationEnabled;
		NotificationManager.PushSoundEnable = NotificationManager.SoundEnabled;
		NotificationManager.PushVibrationEnable = NotificationManager.VibrationEnabled;
		foreach (int delay in new [] { 5, 20 })
		{
			int currentId;
			// Takes the current id and stores the next one. A counter of 7 gives ids 7, 8 and 9
			// for delays of 5, 20 and 50 seconds and leaves the counter at 10.
			CurrentId = (currentId = CurrentId) + 1;
            LocalNotification.SendNotification(currentId, delay, "Pet is yelling " + delay, "Your pet is yelling...", true, true, true);
		}	

		int id;
		CurrentId = (id = CurrentId) + 1;
        LocalNotification.SendNotification(id, 50, "Pet is starving !", "Your pet is starving, it's going wrong...", true, true, true);
	}	

	public void CancelAll()
	{
		NotificationManager.CancelNotifications();
	}	
}
