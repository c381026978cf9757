using System;
using System.Threading;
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

    /// <summary>A new active GameObject carrying a component of type T, as a scene would hold it.</summary>
    protected static T Make<T>(string name = null) where T : Component
    {
        return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
    }
}
