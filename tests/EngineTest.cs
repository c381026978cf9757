using System;
using UnityEngine;

/// <summary>Base of the tests: each starts in an empty stand-in world.</summary>
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        FrameDriver.Reset();
    }

    public void Dispose()
    {
        FrameDriver.Reset();
    }

    /// <summary>A new active GameObject carrying a component of type T, as a scene would hold it.</summary>
    protected static T Make<T>(string name = null) where T : Component
    {
        return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
    }
}
