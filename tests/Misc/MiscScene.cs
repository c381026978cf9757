using System.IO;
using Pelnerix.OMG.Audio;
using UnityEngine;

/// <summary>
/// The engine's part for the test scenes opened from the main scene (microphone, demo, screenshot,
/// web view): the main scene's parts (through the evolution tests' scene), the screen fader of the
/// scene loads, the audio manager, and the pet with its clip (with the bones its skins hang on) and
/// its overlay, asleep behind the menus.
/// </summary>
public abstract class MiscScene : EvoScene
{
    protected MiscScene()
    {
        // A save folder of their own (the demo's mail file path is kept for the whole run).
        var saves = Path.Combine(Path.GetTempPath(), "misc-tests");
        if (Directory.Exists(saves))
            Directory.Delete(saves, true);
        Directory.CreateDirectory(saves);
        Application.persistentDataPath = saves;
        MainSceneParts();
        Make<ScreenFader>();
        new GameObject("AudioManager") { tag = "AudioManager" }.AddComponent<AudioManager>();

        // The pet clips, with the bones their skins hang on.
        PetClipsWithBones();

        var hud = Inactive("Hud");
        var ui = hud.AddComponent<InGameUIController>();
        hud.AddComponent<CanvasGroup>();
        var pet = Inactive("Pet").AddComponent<Pet>();
        pet.InGameUiController = ui;
        pet.PetAnimationHandler = Make<PetAnimationHandler>("Anim");
        pet.gameObject.SetActive(true);
        pet.gameObject.SetActive(false);
    }
}
