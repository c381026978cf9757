// Stand-in for the iOS Native plug-in (ISN_*, IOSNotificationController, IOSNativePopUpManager, GameCenterManager): plain; nothing is scheduled or shown, nobody is signed in to Game Center. Not the real library (see README.md).
using UnityEngine;

/// <summary>The single instance of a plug-in component, made on first use.</summary>
public abstract class ISN_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null) instance = new GameObject(typeof(T).Name).AddComponent<T>();
            return instance;
        }
    }
}

public class ISN_LocalNotification
{
}

public class ISN_Result
{
    public bool IsSucceeded { get; private set; }
}

/// <summary>Local notifications: none is delivered here.</summary>
public class IOSNotificationController : ISN_Singleton<IOSNotificationController>
{
    public void ScheduleNotification(ISN_LocalNotification notification)
    {
    }
}

/// <summary>Native pop-ups: the message goes to the log.</summary>
public static class IOSNativePopUpManager
{
    public static void showMessage(string title, string message)
    {
        Debug.Log("[iOS pop-up] " + title + ": " + message);
    }
}

public class GK_Player
{
    public string Id { get; private set; }
    public string Alias { get; private set; }
}

public static class GameCenterManager
{
    /// <summary>Null: nobody is signed in to Game Center here.</summary>
    public static GK_Player Player
    {
        get { return null; }
    }
}
