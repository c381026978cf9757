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
}
