using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs on the frame loop the callbacks that worker threads queue through Call, and hosts the
/// coroutines of code that is not a MonoBehaviour. The instance is created on first use from the
/// main thread and kept across scenes; callbacks queued before it exists run once it does.
/// </summary>
public class MainThread : MonoBehaviour
{
    private static readonly object QueueLock = new object();

    private static readonly List<Action> Queue = new List<Action>();

    private static MainThread _instance;

    /// <summary>
    /// Must be read from the main thread: it may create the GameObject.
    /// </summary>
    public static MainThread Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("MainThread");
                _instance = go.AddComponent<MainThread>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Safe from any thread. The action runs during a later Update of the instance, in the order
    /// of the calls.
    /// </summary>
    public static void Call(Action action)
    {
        if (action == null)
        {
            return;
        }

        lock (QueueLock)
        {
            Queue.Add(action);
        }
    }

    private void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }

        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Update()
    {
        Action[] actions;
        lock (QueueLock)
        {
            if (Queue.Count == 0)
            {
                return;
            }

            actions = Queue.ToArray();
            Queue.Clear();
        }

        // One failing callback does not drop the ones queued after it.
        foreach (Action action in actions)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    private void OnDestroy()
    {
        if (_instance != this)
        {
            return;
        }

        // Callbacks queued for a torn-down frame loop are dropped with it.
        _instance = null;
        lock (QueueLock)
        {
            Queue.Clear();
        }
    }
}
