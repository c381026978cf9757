/*
 * Backs a settings dialog with debug tools: it previews any evolution stage and breed on a
 * separate pet, cycles through five languages, and offers actions such as adding currency, filling
 * the inventory, killing the pet or resetting the account. Browsing only touches the local preview
 * pet until ValidEvolution copies the breed and stage onto the real pet and saves it. Every index
 * wraps at both ends, so going back from 0 lands on the last entry.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SettingsDialogController : MonoBehaviour
{
    public Toggle DebugToggle;
    public Text EvolutionText;
    public Text PetTypeText;
    public Text LanguageText;
    public PetAnimationHandler PetAnimationHandler;
    public Slider EvolutionSlider;

    /// <summary>
    /// Indices into EvolutionManager's list and AvailableLanguages; both start at 0, so the first
    /// preview is the first evolution and the language label stays unset until a language button is
    /// used.
    /// </summary>
    private int _currentEvolutionIndex;
    private int _currentLanguageIndex;
    private int _currentTypeId;

    /// <summary>
    /// Preview pet that PetAnimationHandler is plugged to, so browsing leaves the real pet's data
    /// unchanged.
    /// </summary>
    private readonly PetDataController _fakePet = new PetDataController();
    private SystemLanguage[] AvailableLanguages = new[] {SystemLanguage.French, SystemLanguage.English, SystemLanguage.Italian, SystemLanguage.Spanish, SystemLanguage.Portuguese};

    void Start()
    {
        EvolutionSlider.value = GameHandler.Instance.PetDataController.Evolution/100;
        GlobalInputManager.Instance.OnBack(Close);
        GetComponent<Canvas>().worldCamera = Camera.main;
        // Debug mode is on only when the stored DebugMode int is exactly 1; a missing key reads as
        // 0.
        DebugToggle.isOn = PlayerPrefs.GetInt("DebugMode") == 1;
        _fakePet.PetData = new PetData();
        // The breed preview starts from the real pet's type id, while the evolution index starts
        // at 0.
        _currentTypeId = GameHandler.Instance.PetDataController.DrarovioTypeId;
        SetCurrentEvolution();
    }

    private void SetCurrentEvolution()
    {
        // Builds the preview from the selected stage and breed, updates both labels, then plugs
        // the preview pet into the animation handler and refreshes its scale and animation.
        var evolution = EvolutionManager.Instance.ToList()[_currentEvolutionIndex];
        _fakePet.PetData.Age = (int) evolution.AgeType;
        _fakePet.PetData.EvolutionTypeId = (int) evolution.EvolutionType;
        _fakePet.PetData.DrarovioTypeId = _currentTypeId;
        // Enum.GetName returns null for an id with no named value, which leaves the label as a
        // single space.
        PetTypeText.text = Enum.GetName(typeof(NetworkDrarovioType), _currentTypeId) + " ";
        EvolutionText.text = Enum.GetName(typeof(AgeType), evolution.AgeType) + " " + evolution.AnimName;
        PetAnimationHandler.PlugToData(_fakePet);
        PetAnimationHandler.RefreshScaleByEvolutionType();
        PetAnimationHandler.ResetStaticAnim();
    }

    public void NextLanguage()
    {
        _currentLanguageIndex++;
        // Wraps forward: with five languages, index 4 plus one becomes 0.
        if (_currentLanguageIndex >= AvailableLanguages.Length)
            _currentLanguageIndex = 0;
        SetCurrentLanguage();
    }

    private void SetCurrentLanguage()
    {
        I18n.CustomLanguage = AvailableLanguages[_currentLanguageIndex];
        LanguageText.text = Enum.GetName(typeof(SystemLanguage), I18n.CustomLanguage);
        TranslationBase.Instance.ChangeLangage(I18n.LanguageCode());
    }

    public void PreviousLanguage()
    {
        _currentLanguageIndex--;
        if (_currentLanguageIndex < 0)
            _currentLanguageIndex = AvailableLanguages.Length - 1;
        SetCurrentLanguage();
    }

    public void NextEvolution()
    {
        _currentEvolutionIndex++;
        if (_currentEvolutionIndex >= EvolutionManager.Instance.ToList().Count)
            _currentEvolutionIndex = 0;
        SetCurrentEvolution();
    }

    public void PreviousEvolution()
    {
        _currentEvolutionIndex--;
        if (_currentEvolutionIndex < 0)
            _currentEvolutionIndex = EvolutionManager.Instance.ToList().Count - 1;
        SetCurrentEvolution();
    }

    public void NextBreed()
    {
        _currentTypeId++;
        // Treats type ids as running from 0 to the NetworkDrarovioType value count minus 1, wrapping
        // at both ends.
        if (_currentTypeId >= Enum.GetValues(typeof(NetworkDrarovioType)).Length)
            _currentTypeId = 0;
        SetCurrentEvolution();
    }

    public void PreviousBreed()
    {
        _currentTypeId--;
        if (_currentTypeId < 0)
            _currentTypeId = Enum.GetValues(typeof(NetworkDrarovioType)).Length - 1;
        SetCurrentEvolution();
    }

    #region Global settings

    /// <summary>
    /// Stores 1 or 0 under DebugMode, then asks the in-game UI to rebuild its debug display.
    /// </summary>
    public void ToggleDebugMode(bool on)
    {
        PlayerPrefs.SetInt("DebugMode", on ? 1 : 0);
        Pet.Instance.InGameUiController.ResetDebugUi();
    }

	public void ToggleNotif(bool on)
	{
		NotificationManager.NotificationEnabled = on;
	}

	public void KillPet()
	{
        var messageBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
        messageBox.Message.text = "Annihiler ce familier ?";
        messageBox.AddButton(UiMessageBoxController.Color.Green, "Oh yeah !", () => GameHandler.Instance.ApplyPetDeath());
        messageBox.AddButton(UiMessageBoxController.Color.Red, "Oh no !", null);
        messageBox.ScrollIn();
	}

	/// <summary>
	/// Default adds 1000 gold, and the account is saved right away.
	/// </summary>
	public void AddMoney(int value = 1000)
	{
		User.Instance.Gold += value;
		SaveManager.Instance.SaveAccount();
	}

    public void AddGems(int value = 100)
    {
        User.Instance.Gems += value;
        SaveManager.Instance.SaveAccount();
    }

    /// <summary>
    /// Commits the previewed breed and evolution stage to the real pet and saves it.
    /// </summary>
    public void ValidEvolution()
    {
        GameHandler.Instance.PetDataController.DrarovioTypeId = _currentTypeId;
        Pet.Instance.SetEvolution(EvolutionManager.Instance.ToList()[_currentEvolutionIndex]);
        SaveManager.Instance.SavePet();
    }
    public void ResetGame()
    { 
        var messageBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
        messageBox.Message.text = "Réinitialiser le compte (kamas, gemmes, items...) ?";
        // Only the confirm button resets the user, saves the account and reloads the main scene.
        messageBox.AddButton(UiMessageBoxController.Color.Green, "Oui", () =>
        {
            User.Instance.Reset();
            SaveManager.Instance.SaveAccount();
            SceneHandler.Load("Scenes/main");
        });
        messageBox.AddButton(UiMessageBoxController.Color.Red, "Non", null);
        messageBox.ScrollIn();
        SaveManager.Instance.SaveAccount();
        SaveManager.Instance.SavePet();
    }

    public void UpdateEvolution()
    {
        // Scales the slider by 100 into the pet's evolution value, so a slider value of 0.5 stores
        // 50.
        GameHandler.Instance.PetDataController.Evolution = EvolutionSlider.value * 100;
    }

    public void GodMode()
    {
        // Tops every known item up to its MaxQuantity by adding the difference, e.g. max 10 with 3
        // held adds 7.
        foreach (ItemInfo itemInfo in ItemManager.Instance.ItemsInfos.Values)
        {
            int currentQuantity = Inventory.Instance.GetItemQuantity(itemInfo.ItemId);
            Inventory.Instance.AddItem(itemInfo.ItemId, (int) (itemInfo.MaxQuantity - currentQuantity));
        }

        User.Instance.Gold = 1000000;
        User.Instance.Gems = 1000000;
        SaveManager.Instance.SaveAccount();
    }
    #endregion

    public void Close()
    {
        UnityEngine.Object.Destroy(gameObject);
    }
}
