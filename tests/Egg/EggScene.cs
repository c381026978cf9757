using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// The engine's part for the egg creation and tutorial tests, on top of the start scene's prefabs
/// (EvoScene): the screen fader the scene loads use.
/// </summary>
public abstract class EggScene : EvoScene
{
    protected EggScene()
    {
        Inventory.Instance.Initialize(new List<SerializedItem>());
        Make<ScreenFader>();
    }

    /// <summary>
    /// Frames go on while a server answers: each frame waits a little real time.
    /// </summary>
    protected static bool WaitFor(Func<bool> done, int seconds = 10)
    {
        var end = DateTime.Now.AddSeconds(seconds);
        while (DateTime.Now < end)
        {
            FrameDriver.Step();
            if (done())
                return true;
            Thread.Sleep(2);
        }
        return false;
    }
}
