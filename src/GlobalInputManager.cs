using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The device back button. Screens push a handler with OnBack; a back press (or PlayBack) pops
/// the latest one and runs it, OnBackCancel pops it without running it, Clear drops them all. A
/// press with no handler does nothing. Kept across scenes; GameHandler adds it at start.
/// </summary>
public class GlobalInputManager : MonoBehaviour
{
    public static GlobalInputManager Instance;

    private readonly List<Action> _handlers = new List<Action>();

    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(this);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            PlayBack();
        }
    }

    public void OnBack(Action handler)
    {
        _handlers.Add(handler);
    }

    public void OnBackCancel()
    {
        if (_handlers.Count > 0)
        {
            _handlers.RemoveAt(_handlers.Count - 1);
        }
    }

    /// <summary>
    /// The handler is popped before it runs, so it may push a new one.
    /// </summary>
    public void PlayBack()
    {
        if (_handlers.Count == 0)
        {
            return;
        }

        Action handler = _handlers[_handlers.Count - 1];
        _handlers.RemoveAt(_handlers.Count - 1);
        if (handler != null)
        {
            handler();
        }
    }

    public void Clear()
    {
        _handlers.Clear();
    }
}
