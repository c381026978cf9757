/*
 * Drives the settings panel (UiSettingsHandler) and the debug settings dialog
 * (SettingsDialogController) over the main scene's parts, with an AudioManager in the scene so
 * that turning sound off can be read back as its master volume. Both tests reset
 * I18n.CustomLanguage in a finally block, because the chosen language is static and would
 * otherwise carry into later tests in the shared engine world.
 */
using Pelnerix.OMG.Audio;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The settings panel and the debug settings panel over the main scene's parts (EvoScene), with the
/// sound manager the panel turns down.
/// </summary>
public class SettingsTests : EvoScene
{
    private readonly AudioManager _audio;

    public SettingsTests()
    {
        MainSceneParts();
        // The object is tagged and given its AudioManager before SetActive(true), so the manager's
        // Awake and OnEnable run only once the tag is already set.
        var audio = Inactive("AudioManager");
        audio.tag = "AudioManager";
        _audio = audio.AddComponent<AudioManager>();
        audio.SetActive(true);
    }

    [Fact]
    public void PanelTogglesAndLanguageAreKeptAndTutorialsReset()
    {
        try
        {
            User.Instance.Tutorials.AddRange(new[] { 1, 2 });
            // Saved before the panel opens, so the tutorial reset can later be checked against the
            // stored account as well as against the in-memory user.
            SaveManager.Instance.SaveAccount();
            // Created while English is active, to show that a live translated label is rewritten
            // when the language changes.
            var label = new GameObject("Title", typeof(Text)).AddComponent<TranslatedText>();
            label.Key = "YES";
            UiSettingsHandler panel = OpenPanel();
            Assert.True(panel.ToggleSound.isOn && panel.ToggleNotif.isOn && panel.ToggleVibrate.isOn && panel.ToggleEn.isOn);

            // The toggles' clicks.
            panel.CheckToggleSound();
            panel.CheckToggleNotif();
            panel.CheckToggleVibrate();
            // The three PlayerPrefs keys are read with a default of 1, so reading 0 for each one
            // shows that each toggle wrote its key.
            Assert.Equal(0f, _audio.masterVolume);
            Assert.Equal(new[] { 0, 0, 0 }, new[] { PlayerPrefs.GetInt("sound.enabled", 1), PlayerPrefs.GetInt("notification.enabled", 1), PlayerPrefs.GetInt("vibration.enabled", 1) });

            panel.ButtonFr.onClick.Invoke();
            Assert.Equal("Oui", TranslationBase.Instance.GetTranslationFor("YES"));
            Assert.Equal("Oui", label.GetComponent<Text>().text);
            Assert.True(panel.ToggleFr.isOn);
            Assert.False(panel.ToggleEn.isOn);

            panel.ResetTutorial();
            // The reset waits for the YES answer, and the tutorials are then gone from both the
            // user in memory and the local save.
            Answer("YES");
            Assert.Empty(User.Instance.Tutorials);
            Assert.Empty(LocalSaveManager.LoadAccount().Tutorials);

            // The panel slides out and is gone; at the next launch the kept choices come back.
            panel.ScrollOut();
            FrameDriver.Run(10);
            Assert.False(panel);
            // Dropping the custom language and rebuilding TranslationBase acts as a new launch, so
            // French must come back from what the panel kept.
            I18n.CustomLanguage = SystemLanguage.Unknown;
            Object.DestroyImmediate(TranslationBase.Instance.gameObject);
            Make<TranslationBase>();
            Assert.Equal("Oui", TranslationBase.Instance.GetTranslationFor("YES"));
            panel = OpenPanel();
            // A fresh panel shows the earlier choices again: all three toggles off, and French
            // selected.
            Assert.False(panel.ToggleSound.isOn || panel.ToggleNotif.isOn || panel.ToggleVibrate.isOn || panel.ToggleEn.isOn);
            Assert.True(panel.ToggleFr.isOn);
        }
        finally
        {
            I18n.CustomLanguage = SystemLanguage.Unknown;
        }
    }

    [Fact]
    public void DebugPanelCyclesLanguagesWithoutKeepingThemAndTurnsNotificationsOff()
    {
        try
        {
            PetClipsWithBones();
            var root = Inactive("SettingsDialog");
            root.AddComponent<Canvas>();
            var dialog = Wire(root.AddComponent<SettingsDialogController>());
            dialog.PetAnimationHandler = Child(root, "Pet").AddComponent<PetAnimationHandler>();
            root.SetActive(true);
            FrameDriver.Step();
            Assert.Equal("BABY ", dialog.EvolutionText.text);

            // From French, back one wraps to Portuguese (no table: English texts), on one wraps to French.
            dialog.PreviousLanguage();
            Assert.Equal("Portuguese", dialog.LanguageText.text);
            Assert.Equal("Yes", TranslationBase.Instance.GetTranslationFor("YES"));
            dialog.NextLanguage();
            Assert.Equal("Oui", TranslationBase.Instance.GetTranslationFor("YES"));
            // Cycling languages in the debug dialog leaves the language key unset, unlike the
            // settings panel's language buttons.
            Assert.False(PlayerPrefs.HasKey("language"));

            dialog.ToggleNotif(false);
            Assert.False(NotificationManager.NotificationEnabled);
        }
        finally
        {
            I18n.CustomLanguage = SystemLanguage.Unknown;
        }
    }

    /// <summary>The settings panel prefab, opened: its toggles, language buttons and sliding panel.</summary>
    private static UiSettingsHandler OpenPanel()
    {
        var root = Inactive("Settings");
        root.AddComponent<Canvas>();
        var panel = Wire(root.AddComponent<UiSettingsHandler>());
        panel.CurrentLanguageToggle = null;
        root.SetActive(true);
        // One frame runs the panel's Start before the test reads its toggles.
        FrameDriver.Step();
        return panel;
    }
}
