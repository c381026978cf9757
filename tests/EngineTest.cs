using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Base of the tests: each starts in an empty stand-in world, with the game's statics as a new
/// launch of the app has them, and ends once the work the game sent to worker threads is done.
/// </summary>
public abstract class EngineTest : IDisposable
{
    private static int _prefabs;

    /// <summary>
    /// Pool threads now running work that the game's frames sent off (its API calls, and the
    /// in-process server stand-ins' answers to them): that work carries the mark, and a thread
    /// counts while it runs with it.
    /// </summary>
    private static int _busy;

    [ThreadStatic] private static bool _counted;

    private static readonly AsyncLocal<object> Mark = new AsyncLocal<object>(change =>
    {
        if (!change.ThreadContextChanged || !Thread.CurrentThread.IsThreadPoolThread)
            return;
        if (change.CurrentValue != null && !_counted)
        {
            _counted = true;
            Interlocked.Increment(ref _busy);
        }
        else if (change.CurrentValue == null && _counted)
        {
            _counted = false;
            Interlocked.Decrement(ref _busy);
        }
    });

    static EngineTest()
    {
        // The game's calls hold pool threads while the server stand-in answers on others: the pool
        // starts with enough of them, however busy the machine is.
        ThreadPool.SetMinThreads(64, 64);
    }

    protected EngineTest()
    {
        Mark.Value = new object();
        FrameDriver.Reset();
        NewLaunch();
    }

    public void Dispose()
    {
        Settle();
        FrameDriver.Reset();
    }

    /// <summary>
    /// What the game keeps across scenes in statics and singletons, as a new launch has it (the
    /// clears are those of SceneHandler.Reconnect).
    /// </summary>
    protected static void NewLaunch()
    {
        SceneHandler.LoadingScene = false;
        Tutos.DisplayTutoLocks = 0;
        MessageBox.MessageBoxOpenned = false;
        Match3Piece.Moving = false;
        NotificationManager.PushAllowed = NotificationManager.PushSoundEnable = NotificationManager.PushVibrationEnable = false;
        I18n.CustomLanguage = SystemLanguage.Unknown;
        ConnectionType.Instance.Type = ConnectionType.CType.Connecting;
        DofusPetsApi.Instance.Connected = true;
        DofusPetsApi.Instance.BadVersion = false;
        SaveManager.Instance.SaveEnabled = true;
        User.Instance.Reset();
        FriendsManager.Instance.Clear();
        VersusRequestManager.Instance.Clear();
        VersusResultManager.Instance.Clear();
        GiftRequestManager.Instance.Clear();
        GardenMissionManager.Instance.Clear();
        IncubatorManager.Instance.Clear();
        // Not loaded yet: no news, no season.
        foreach (var (holder, field) in new (object, string)[] { (NewsManager.Instance, "_news"), (BeautyContestManager.Instance, "_currentSeason") })
            holder.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(holder, null);
    }

    /// <summary>
    /// Frames go on at a real pace while a server answers (its answers come back on worker threads)
    /// until done holds or the time is up.
    /// </summary>
    protected static bool WaitFor(Func<bool> done, int seconds = 30)
    {
        var end = DateTime.UtcNow.AddSeconds(seconds);
        while (!done())
        {
            if (DateTime.UtcNow > end)
                return false;
            FrameDriver.Step();
            Thread.Sleep(2);
        }
        return true;
    }

    /// <summary>
    /// Frames go on until the work the game sent to worker threads is done and its answers have
    /// run (nothing is queued or running, twice in a row).
    /// </summary>
    protected static void Settle()
    {
        int idle = 0;
        var end = DateTime.UtcNow.AddSeconds(60);
        while (idle < 2 && DateTime.UtcNow < end)
        {
            FrameDriver.Step();
            Thread.Sleep(1);
            idle = Volatile.Read(ref _busy) == 0 && ThreadPool.PendingWorkItemCount == 0 ? idle + 1 : 0;
        }
    }

    /// <summary>A new active GameObject carrying a component of type T, as a scene would hold it.</summary>
    protected static T Make<T>(string name = null) where T : Component
    {
        return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
    }

    /// <summary>
    /// A prefab: out of the scene, its scripts wake only in the copies Instantiate makes.
    /// </summary>
    protected static GameObject Prefab(string name, params Type[] components)
    {
        var go = new GameObject(name, typeof(RectTransform));
        Resources.Register("TestPrefabs/" + name + ++_prefabs, go);
        foreach (var type in components)
            go.AddComponent(type);
        return go;
    }

    /// <summary>
    /// A scene object that wakes once activated, after its fields are wired.
    /// </summary>
    protected static GameObject Inactive(string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.SetActive(false);
        return go;
    }

    protected static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        foreach (var type in components)
            go.AddComponent(type);
        return go;
    }

    /// <summary>
    /// Gives each unset UI field of the component (image, text, button, toggle, slider, input,
    /// rect or plain object) a blank child of its own, as the prefab does.
    /// </summary>
    protected static T Wire<T>(T component) where T : Component
    {
        foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (!ReferenceEquals(field.GetValue(component), null))
                continue;
            var type = field.FieldType;
            if (type == typeof(GameObject))
                field.SetValue(component, Child(component.gameObject, field.Name));
            else if (type == typeof(RectTransform))
                field.SetValue(component, Child(component.gameObject, field.Name).transform);
            else if (type == typeof(Button) || type == typeof(Toggle))
                field.SetValue(component, Child(component.gameObject, field.Name, typeof(Image), type).GetComponent(type));
            else if (type == typeof(Image) || type == typeof(Text) || type == typeof(Slider) || type == typeof(InputField))
                field.SetValue(component, Child(component.gameObject, field.Name, type).GetComponent(type));
        }
        return component;
    }

    /// <summary>
    /// A new account, offline, saving into this folder (emptied) of the temp folder.
    /// </summary>
    protected static void NewAccount(string folder)
    {
        var saves = Path.Combine(Path.GetTempPath(), folder);
        if (Directory.Exists(saves))
            Directory.Delete(saves, true);
        Directory.CreateDirectory(saves);
        Application.persistentDataPath = saves;
        ConnectionType.Instance.Type = ConnectionType.CType.Offline;
    }

    /// <summary>
    /// The main scene's game handler with the player's pet of this breed, and the message boxes.
    /// </summary>
    protected static void GameHandlerAndMessageBoxes(int breed = 0)
    {
        var handler = Inactive("GameHandler").AddComponent<GameHandler>();
        handler.GenericLoadingCanvas = Prefab("LoadingCanvas");
        handler.gameObject.SetActive(true);
        // A pet with no health: its life does not step while the screens are tested.
        handler.SetPetData(new PetData { Uid = "pet", Name = "Pet", DrarovioTypeId = breed });

        var boxes = Inactive("MessageBox2").AddComponent<MessageBox2>();
        var box = Wire(Prefab("MessageBox", typeof(Canvas)).AddComponent<UiMessageBoxController>());
        box.ButtonLayout = Child(box.gameObject, "Buttons", typeof(HorizontalLayoutGroup)).GetComponent<HorizontalLayoutGroup>();
        Child(box.Button.gameObject, "Label", typeof(Text));
        boxes.MessageBoxPrefab = box;
        boxes.gameObject.SetActive(true);
    }

    protected static List<string> MessageBoxTexts()
    {
        return Object.FindObjectsOfType<UiMessageBoxController>().Select(b => b.Message.text).ToList();
    }
}
