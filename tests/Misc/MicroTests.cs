using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The microphone menu: MenuMicro with its record, play, stop and back buttons and progress slider,
/// in the main scene; a microphone is plugged into the stand-in. The social menu's mic button opens
/// it once the device grants the permission.
/// </summary>
public class MicroTests : MiscScene
{
    private static MenuMicro Menu()
    {
        var go = new GameObject("MenuMicro");
        go.SetActive(false);
        var menu = go.AddComponent<MenuMicro>();
        menu.BtnRecord = Make<SelectionButton>("Record").GetComponent<Button>();
        menu.BtnPlay = Make<SelectionButton>("Play").GetComponent<Button>();
        menu.BtnStop = Make<Button>("Stop");
        menu.BtnBack = Make<Button>("Back");
        menu.ProgressSlider = Make<Slider>("Progress");
        go.SetActive(true);
        return menu;
    }

    /// <summary>
    /// The main scene's menu bar: the social panel shown, the others asleep under it, the
    /// microphone menu among them.
    /// </summary>
    private static MenuMain MenuBar()
    {
        var bar = Inactive("MenuMain");
        var main = bar.AddComponent<MenuMain>();
        main.MenuPet = Panel<MenuPet>(bar);
        main.MenuMisc = Panel<MenuMisc>(bar);
        main.MenuCusto = Panel<MenuCusto>(bar);
        main.MenuCamera = Panel<MenuCamera>(bar);
        main.MenuList = Wire(Panel<MenuList>(bar));
        main.MenuMicro = Menu();
        main.MenuMicro.gameObject.SetActive(false);
        main.MenuMicro.transform.SetParent(bar.transform, false);
        main.MenuSocial = Wire(Child(bar, "MenuSocial").AddComponent<MenuSocial>());
        bar.SetActive(true);
        return main;
    }

    /// <summary>
    /// A panel of the bar, asleep.
    /// </summary>
    private static T Panel<T>(GameObject bar) where T : Component
    {
        var go = Child(bar, typeof(T).Name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    [Fact]
    public void RecordingIsSavedAsWavPlayedBackAndLoadedAgain()
    {
        // One second at 44100 Hz is 44100 samples: the device hears a ramp.
        var heard = new float[44100 * 3];
        for (int i = 0; i < heard.Length; i++)
            heard[i] = (i % 200) / 200f - 0.5f;
        Microphone.Connect("Mic", heard);

        var menu = Menu();
        FrameDriver.Run(2);
        Assert.True(menu.BtnRecord.interactable);
        Assert.False(menu.BtnPlay.interactable);

        menu.BtnRecord.onClick.Invoke();
        FrameDriver.Run(30);
        Assert.True(menu.ProgressSlider.value > 0.04f);
        menu.BtnRecord.onClick.Invoke();

        // The file: a 44-byte 16-bit mono 44100 Hz PCM header, then the recorded samples.
        var bytes = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, "DofusPetRecord.wav"));
        int count = BitConverter.ToInt32(bytes, 40) / 2;
        Assert.InRange(count, 44100 * 28 / 30, 44100 * 30 / 30);
        Assert.Equal(44 + count * 2, bytes.Length);
        Assert.Equal("RIFF", Encoding.ASCII.GetString(bytes, 0, 4));
        Assert.Equal(bytes.Length - 8, BitConverter.ToInt32(bytes, 4));
        Assert.Equal("WAVEfmt ", Encoding.ASCII.GetString(bytes, 8, 8));
        Assert.Equal(new[] { 16, 1, 1, 44100, 88200, 2, 16 }, new[] { BitConverter.ToInt32(bytes, 16), BitConverter.ToInt16(bytes, 20),
            BitConverter.ToInt16(bytes, 22), BitConverter.ToInt32(bytes, 24), BitConverter.ToInt32(bytes, 28), BitConverter.ToInt16(bytes, 32), BitConverter.ToInt16(bytes, 34) });
        Assert.Equal("data", Encoding.ASCII.GetString(bytes, 36, 4));
        Assert.Equal((short)(heard[150] * short.MaxValue), BitConverter.ToInt16(bytes, 44 + 150 * 2));
        // The copy into the shortened clip leaves out the last sample.
        Assert.Equal(0, BitConverter.ToInt16(bytes, bytes.Length - 2));

        // Played back sped up (pitch 1.75): a second of record lasts about 17 frames.
        var source = menu.GetComponent<AudioSource>();
        Assert.Equal(count, source.clip.samples);
        Assert.True(menu.BtnPlay.interactable);
        menu.BtnPlay.onClick.Invoke();
        FrameDriver.Run(5);
        Assert.True(source.isPlaying);
        Assert.False(menu.BtnRecord.interactable);
        Assert.True(FrameDriver.RunUntil(() => menu.BtnRecord.interactable, 20));
        Assert.False(source.isPlaying);
        Assert.Equal(0f, menu.ProgressSlider.value);

        // The next time the menu opens, the saved record loads and can be played.
        UnityEngine.Object.Destroy(menu.gameObject);
        var next = Menu();
        FrameDriver.Run(2);
        Assert.True(next.BtnPlay.interactable);
        Assert.Equal(count, next.GetComponent<AudioSource>().clip.samples);
    }

    [Fact]
    public void TheSocialMenusMicButtonOpensTheMicrophoneMenuOnceAllowedAndExplainsARefusal()
    {
        var main = MenuBar();
        FrameDriver.Step();

        // The device grants the permission: the bar slides the microphone menu in.
        main.MenuSocial.BtnMic.onClick.Invoke();
        FrameDriver.Run(30);
        Assert.True(main.MenuMicro.gameObject.activeInHierarchy);
        Assert.False(main.MenuSocial.gameObject.activeSelf);

        // Back to the social menu; refused, the permission is explained in a box.
        GlobalInputManager.Instance.PlayBack();
        FrameDriver.Run(30);
        Assert.True(main.MenuSocial.gameObject.activeInHierarchy);
        AndroidJavaObject.PermissionGranted = false;
        main.MenuSocial.BtnMic.onClick.Invoke();
        FrameDriver.Run(30);
        Assert.False(main.MenuMicro.gameObject.activeInHierarchy);
        Assert.Contains("Without the microphone, your voice cannot be recorded. You can allow it in your device's settings.", MessageBoxTexts());
    }

    [Fact]
    public void FromTheMicrophoneMenuTheBarSwitchesToOnePanelAtATime()
    {
        var main = MenuBar();
        FrameDriver.Step();
        var bar = main.GetComponent<RectTransform>();
        var y = bar.anchoredPosition.y;

        // Leaving the microphone menu for the pet panel, then for customization, closes it.
        main.SwitchToMicro();
        FrameDriver.Run(30);
        main.SwitchToPet();
        FrameDriver.Run(30);
        Assert.Equal((true, false), (main.MenuPet.gameObject.activeSelf, main.MenuMicro.gameObject.activeSelf));
        main.SwitchToMicro();
        FrameDriver.Run(30);
        main.SwitchToCusto();
        FrameDriver.Run(30);
        Assert.Equal((true, false), (main.MenuCusto.gameObject.activeSelf, main.MenuMicro.gameObject.activeSelf));

        // A second button tapped while the bar slides is dropped: the bar comes back to its place.
        main.SwitchToMisc();
        FrameDriver.Run(3);
        main.SwitchToSocial();
        FrameDriver.Run(30);
        Assert.Equal((y, true, false), (bar.anchoredPosition.y, main.MenuMisc.gameObject.activeSelf, main.MenuSocial.gameObject.activeSelf));
    }
}
