using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Pelnerix.OMG.Audio;
using UnityEngine;
using Xunit;
using Category = Pelnerix.OMG.Audio.AudioConfiguration.Category;

public class AudioTests : EngineTest
{
    public AudioTests()
    {
        Application.persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "audio-tests-" + System.Guid.NewGuid());
    }

    [Fact]
    public void PrefabBootsLoadsItsBanksPlaysAndFollowsTheGameState()
    {
        AudioManager manager = BootManager();
        bool loaded = false;
        manager.OnAudioManagerLoaded += () => loaded = true;

        Assert.True(FrameDriver.RunUntil(() => manager.booted, 30));
        Assert.True(loaded && manager.initialized);
        Assert.NotNull(manager.GetComponent<FMOD_Listener>());

        // The banks of each configured category load; an unknown category is done at once.
        var ops = new[] { manager.LoadBanks(Category.Music), manager.LoadBanks(Category.Gui) };
        Assert.True(FrameDriver.RunUntil(() => ops.All(op => op.isDone), 10));
        Assert.True(manager.LoadBanks(Category.Game).isDone);

        FMOD.Studio.EventInstance click = AudioManager.Play("event:/GUI/GUI_Clic");
        Assert.True(Playing(click));
        Assert.Equal(1f, Volume(click));

        // AudioPlayMusic enters the tutorial state: its music starts; entering it again keeps it.
        var player = Make<AudioPlayMusic>();
        player.MusicToPlay = "Tutorial";
        player.PlayOnStart = true;
        FrameDriver.Run(2);
        FMOD.Studio.EventInstance tuto = Live("event:/MUS/MUS_Tuto").Single();
        player.Play();
        FrameDriver.Run(2);
        Assert.Same(tuto, Live("event:/MUS/MUS_Tuto").Single());

        // The main scene picks its music by the background parameter, and its target then brings
        // the parameter back to 0 over one second of stand-in time.
        manager.UpdateParameterValue(AudioParameterLink.Background, 1f);
        player.MusicToPlay = "MainScene";
        player.Play();
        FrameDriver.Run(15, 1f / 30f);
        Assert.False(Playing(tuto));
        Assert.Empty(Live("event:/MUS/MUS_Tuto"));
        Assert.True(Playing(Live("event:/MUS/MUS_Garden").Single()));
        Assert.Empty(Live("event:/MUS/MUS_Main"));
        float midway = manager.GetParameterValue(AudioParameterLink.Background);
        Assert.InRange(midway, 0.4f, 0.6f);
        FrameDriver.Run(30, 1f / 30f);
        Assert.Equal(0f, manager.GetParameterValue(AudioParameterLink.Background));

        // A value set at once stops a running move.
        manager.UpdateParameterValue(new AudioParameterTarget { link = AudioParameterLink.Background, value = 1f, duration = 1f });
        FrameDriver.Run(10, 1f / 30f);
        manager.UpdateParameterValue(AudioParameterLink.Background, 0.25f);
        FrameDriver.Run(40, 1f / 30f);
        Assert.Equal(0.25f, manager.GetParameterValue(AudioParameterLink.Background));

        // A state without music stops the current one.
        player.MusicToPlay = "Stop";
        player.Play();
        FrameDriver.Run(2);
        Assert.Empty(Live("event:/MUS/MUS_Garden"));
    }

    [Fact]
    public void WithSoundOffEventsAndMusicPlayAtZeroVolume()
    {
        PlayerPrefs.SetInt("sound.enabled", 0);
        AudioManager manager = BootManager();
        Assert.True(FrameDriver.RunUntil(() => manager.booted, 30));
        Assert.Equal(0f, manager.masterVolume);

        Assert.Equal(0f, Volume(AudioManager.Play("event:/GUI/GUI_Clic")));
        manager.StartCoroutine(manager.NotifyStateEnter("Tutorial"));
        FrameDriver.Run(2);
        Assert.Equal(0f, Volume(Live("event:/MUS/MUS_Tuto").Single()));
    }

    /// <summary>The AudioManager prefab, as the start scene instantiates it: tagged, with its musics, parameters and banks.</summary>
    private static AudioManager BootManager()
    {
        var prefab = new GameObject("AudioManager") { tag = "AudioManager" };
        Resources.Register("Prefabs/AudioManager", prefab);
        var component = prefab.AddComponent<AudioManager>();
        component.musics = new[]
        {
            new Music { name = "Tutorial" },
            new Music { name = "MainScene", paramaterTargets = new[] { new AudioParameterTarget { link = AudioParameterLink.Background, value = 0f, duration = 1f } } },
            new Music { name = "Stop" }
        };
        Wire(component, "m_musicDefinitions", new[]
        {
            new MusicDefinition { name = "Tutorial", musics = new[] { "event:/MUS/MUS_Tuto" }, ambiences = new string[] { null } },
            new MusicDefinition { name = "MainScene", dynamic = true, parameter = AudioParameterLink.Background, values = new[] { 0f, 1f }, musics = new[] { "event:/MUS/MUS_Main", "event:/MUS/MUS_Garden" }, ambiences = new string[] { null, null } },
            new MusicDefinition { name = "Stop", musics = new string[] { null }, ambiences = new string[] { null } }
        });
        Wire(component, "m_parameterDefinitions", new[] { new AudioParameterDefinition { link = AudioParameterLink.Background, name = "Background" } });
        var instance = ((GameObject) Object.Instantiate(Resources.Load("Prefabs/AudioManager"))).GetComponent<AudioManager>();
        // A Dictionary is no plain serialized data, so the banks per category are set on the instance.
        Wire(instance, "m_banks", new Dictionary<Category, AudioManager.BankState[]>
        {
            { Category.Music, new[] { new AudioManager.BankState { name = "Music" } } },
            { Category.Gui, new[] { new AudioManager.BankState { name = "GUI" }, new AudioManager.BankState { name = "GUI_Common" } } }
        });
        return instance;
    }

    /// <summary>Sets a serialized field as the prefab would hold it.</summary>
    private static void Wire(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>The instances of an event path that are not yet stopped and released.</summary>
    private static FMOD.Studio.EventInstance[] Live(string path)
    {
        FMODUnity.RuntimeManager.StudioSystem.getEvent(path, out FMOD.Studio.EventDescription description);
        description.getInstanceList(out FMOD.Studio.EventInstance[] instances);
        return instances;
    }

    private static bool Playing(FMOD.Studio.EventInstance instance) => (bool) Read(instance, "playing");

    private static float Volume(FMOD.Studio.EventInstance instance) => (float) Read(instance, "volume");

    private static object Read(object target, string field)
    {
        return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }
}
