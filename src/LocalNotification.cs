/*
 * Schedules and cancels Android local notifications by calling a Java plugin class through
 * AndroidJavaClass. Each single send first cancels any notification with the same id, then applies
 * the notification settings before it passes the title, message, flags, icon names and packed
 * colours to the plugin. Delays are given in seconds and sent in milliseconds.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

//delaye notification in seconds
internal class LocalNotification
{
	

	private const string FullClassName = "com.pelnerix.android.plugin.LocalNotification";
	private const string MainActivityClassName = "com.unity3d.player.UnityPlayerActivity";
	private const string AndroidSmallIcon = "ic_stat_88";
	private const string AndroidBigIcon = "app_icon";

    static ISN_LocalNotification notification;

    static readonly Color32 AndroidBgColor = new Color32(48, 211, 222, (255));
    static readonly Color32 AndroidLightColor = new Color32(128, 0, 255, (255));

	public static void SendNotification(int id, TimeSpan delay, string title, string message)
	{
		// Converts the TimeSpan to whole seconds, dropping any fraction, and turns on sound,
		// vibration and lights.
		SendNotification(id, (int)delay.TotalSeconds, title, message, true, true, true);
	}
	
	public static void SendNotification(int id, long delay, string title, string message, bool sound = true, bool vibrate = true, bool lights = true)
	{
        // Because the cancel comes before the permission check, a send that is not allowed still
        // clears an earlier notification with this id.
        CancelNotification(id);
        if (!NotificationManager.PushAllowed)
    		return;

        // A flag stays on only when both the caller and the setting ask for it.
        vibrate &= NotificationManager.PushVibrationEnable;
        sound &= NotificationManager.PushSoundEnable;

        AndroidJavaClass jc = new AndroidJavaClass(FullClassName);
        // A delay of 20 seconds becomes 20000 ms. The booleans go as 1 or 0, and each colour is
        // packed as ARGB into one int, so (48, 211, 222, 255) becomes 0xFF30D3DE.
        jc.CallStatic("SetNotification", new object[] { id, delay * 1000L,
            title, message, message, (sound ? 1 : 0),
            (vibrate ? 1 : 0), (lights ? 1 : 0), AndroidBigIcon, AndroidSmallIcon,
            (AndroidBgColor.a << 24) | (AndroidBgColor.r << 16) | (AndroidBgColor.g << 8) | AndroidBgColor.b,
            (AndroidLightColor.a << 24) | (AndroidLightColor.r << 16) | (AndroidLightColor.g << 8) | AndroidLightColor.b,
            MainActivityClassName });
	}

    public static void SendNotification(int id, TimeSpan delay, string message)
    {
        if (!NotificationManager.NotificationEnabled)
            return;

        DateTime fireDate = DateTime.Now + delay;
    }

    static void SendAsyncNotification(object state)
    {
        ISN_Singleton<IOSNotificationController>.Instance.ScheduleNotification(notification);
    }

    public static void SendRepeatingNotification(int id, long delay, long timeout, string title, string message, bool sound = true, bool vibrate = true, bool lights = true)
    {
        // Checks the general settings rather than the Push copies that SendNotification reads.
        if (!NotificationManager.NotificationEnabled)
            return;
        
        vibrate &= NotificationManager.VibrationEnabled;
        sound &= NotificationManager.SoundEnabled;
    
        AndroidJavaClass jc = new AndroidJavaClass(FullClassName);
        // The timeout is also converted from seconds to milliseconds and comes right after the
        // repeated message.
        jc.CallStatic("SetRepeatingNotification", new object[] { id, delay * 1000L,
            title, message, message, timeout * 1000L, 
            (sound ? 1 : 0),
            (vibrate ? 1 : 0), (lights ? 1 : 0), AndroidBigIcon, AndroidSmallIcon,
            (AndroidBgColor.a << 24) | (AndroidBgColor.r << 16) | (AndroidBgColor.g << 8) | AndroidBgColor.b,
            (AndroidLightColor.a << 24) | (AndroidLightColor.r << 16) | (AndroidLightColor.g << 8) | AndroidLightColor.b,
            MainActivityClassName });
    }
	

	public static void CancelNotification(int id)
	{		
		AndroidJavaClass jc = new AndroidJavaClass(FullClassName);
		jc.CallStatic("CancelNotification", new object[] { id });
	}	

	public static void DeleteAllNotifications()
	{
		AndroidJavaClass jc = new AndroidJavaClass(FullClassName);
		jc.CallStatic("CancelAll", new object[0]);
	}
}
