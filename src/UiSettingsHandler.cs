/*
 * Runs the player settings panel: it syncs the sound, notification and vibration toggles with
 * NotificationManager, keeps one of five language toggles checked, and offers a tutorial reset and
 * a forum web view. Start wires the language buttons, applies the master volume, builds the
 * version label and scrolls the panel in. Pet gestures are off while the panel is enabled, and
 * scrolling out destroys the panel.
 */
using Pelnerix.OMG.Audio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UiSettingsHandler : MonoBehaviour
{
	public			RectTransform	ScrollPanel;
	public			Text			Version;
	public			Toggle			ToggleSound;
	public			Toggle			ToggleNotif;
	public			Toggle			ToggleVibrate;
	public			GameObject		SendDemoMailsButton;
	public			Toggle			ToggleFr;
	public			Toggle			ToggleEn;
	public			Toggle			ToggleEs;
	public			Toggle			TogglePt;
	public			Toggle			ToggleIt;
	[HideInInspector]
	public			Toggle			CurrentLanguageToggle;
	public			Button			ButtonFr;
	public			Button			ButtonEn;
	public			Button			ButtonEs;
	public			Button			ButtonPt;
	public			Button			ButtonIt;

	private			int				_versionClickedCount;

	[Header("Google")]
	public GameObject GoogleRoot;
	
    void Start()
    {
		InitLanguageButton();

		SendDemoMailsButton.SetActive(false);

		ToggleSound.isOn = NotificationManager.SoundEnabled;
		ToggleNotif.isOn = NotificationManager.NotificationEnabled;
		ToggleVibrate.isOn = NotificationManager.VibrationEnabled;

		SetMusicVolume();

		int revNumber = -1;
		revNumber = 112;

		Version.text = "Version " + Application.version + "(" + revNumber + ")";

		GetComponent<Canvas>().worldCamera = Camera.main;
		ScrollIn();
    }

	private void InitLanguageButton()
	{
		// All language toggles start unchecked so only the current language ends up checked.
		ToggleFr.isOn = false;
		ToggleEn.isOn = false;
		ToggleEs.isOn = false;
		TogglePt.isOn = false;
		ToggleIt.isOn = false;

		ButtonFr.onClick.AddListener(() =>
		{
			OnLanguageChanged(SystemLanguage.French);
		});
		ButtonEn.onClick.AddListener(() =>
		{
			OnLanguageChanged(SystemLanguage.English);
		});
		ButtonEs.onClick.AddListener(() =>
		{
			OnLanguageChanged(SystemLanguage.Spanish);
		});
		ButtonPt.onClick.AddListener(() =>
		{
			OnLanguageChanged(SystemLanguage.Portuguese);
		});
		ButtonIt.onClick.AddListener(() =>
		{
			OnLanguageChanged(SystemLanguage.Italian);
		});

		SetLanguageToogle(I18n.GetCurrentLanguage());
	}

	private void OnLanguageChanged(SystemLanguage language)
	{
		I18n.CustomLanguage = language;
		// The choice is stored under the language key, translations are reloaded, and every
		// TranslatedText in the scene is refreshed so visible labels change at once.
		PlayerPrefs.SetString("language", language.ToString());

		TranslationBase.Instance.ChangeLangage(I18n.LanguageCode());

		SetLanguageToogle(language);
		TranslatedText[] translatedTexts = FindObjectsOfType<TranslatedText>();
		translatedTexts.ForEach(t => t.Refresh());
    }

	private void SetLanguageToogle(SystemLanguage language)
	{
		if (CurrentLanguageToggle != null)
		{
			CurrentLanguageToggle.isOn = false;
		}

		switch (language)
		{
			case SystemLanguage.French:
				CurrentLanguageToggle = ToggleFr;
				break;
			case SystemLanguage.English:
				CurrentLanguageToggle = ToggleEn;
				break;
			case SystemLanguage.Spanish:
				CurrentLanguageToggle = ToggleEs;
				break;
			case SystemLanguage.Portuguese:
				CurrentLanguageToggle = TogglePt;
				break;
			case SystemLanguage.Italian:
				CurrentLanguageToggle = ToggleIt;
				break;
			// Any other language falls back to the English toggle.
			default:
				CurrentLanguageToggle = ToggleEn;
				break;
		}

		if (CurrentLanguageToggle != null)
		{
			CurrentLanguageToggle.isOn = true;
		}
	}

	#region Override

	private void OnEnable()
	{
		PetGestures.Instance.Activate(false);
	}

	private void OnDisable()
	{
		PetGestures.Instance.Activate(true);
	}

	#endregion

	public void CheckToggleVibrate()
	{
		// Flips the setting from the toggle's current state and writes it back to the toggle, so
		// the toggle and NotificationManager stay in step.
		bool toggle = !ToggleVibrate.isOn;
		NotificationManager.VibrationEnabled = toggle;
		ToggleVibrate.isOn = toggle;
	}

	public void CheckToggleNotif()
	{
		bool toggle = !ToggleNotif.isOn;
		NotificationManager.NotificationEnabled = toggle;
		ToggleNotif.isOn = toggle;
	}

	public void CheckToggleSound()
	{
		bool toggle = !ToggleSound.isOn;
		NotificationManager.SoundEnabled = toggle;
		ToggleSound.isOn = toggle;
		SetMusicVolume();
	}

	private void SetMusicVolume()
	{
		// Looks up the object tagged AudioManager on each call; sound on gives master volume 1,
		// off gives 0.
		GameObject.FindGameObjectWithTag("AudioManager").GetComponent<AudioManager>().masterVolume = ToggleSound.isOn ? 1 : 0;
	}

	public void ResetTutorial()
	{
		// Asks for confirmation with translated texts; only YES clears the tutorial records and
		// saves the account.
		var messageBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
		messageBox.Message.text = TranslationBase.Instance.GetTranslationFor("ResetTutorialQuestion");
		messageBox.AddButton(UiMessageBoxController.Color.Green, TranslationBase.Instance.GetTranslationFor("YES"), ResetTutorialInternal);
		messageBox.AddButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("NO"), null);
		messageBox.ScrollIn();
	}


	public void GoForum()
	{
		GameObject webview = Instantiate(GameHandler.Instance.WebViewPrefab);
		SampleWebView sampleWebView = webview.GetComponent<SampleWebView>();
		// Only French keeps its own forum path; every other language code uses the English one.
		string url = I18n.LanguageCode().ToLower();
		if (!url.Equals("fr"))
		{
			url = "en";
		}
		sampleWebView.Url = string.Format("http://www.community-board.example/{0}/forum", url);
		sampleWebView.Load();
	}

	public void SendDemoMails()
	{
		MonoGmail.SendDemoMails();
	}

	private void ResetTutorialInternal()
	{
		User.Instance.Tutorials.Clear();
		SaveManager.Instance.SaveAccount();
	}

	#region scroll
	public void OnVersionClicked()
	{
	}

	public void ScrollIn()
    {
        // Registers ScrollOut as the back action, then slides the panel to y 0 with an elastic
        // ease over half a second.
        GlobalInputManager.Instance.OnBack(ScrollOut);
        ScrollPanel.DOAnchorPosY(0, 0.5f).SetEase(Ease.OutElastic, 1f, 0.4f);
    }

    public void ScrollOut()
    {
        // Slides up to y 1000 over 0.2 seconds and destroys the panel when the tween completes,
        // which also runs OnDisable and turns pet gestures back on.
        ScrollPanel.DOAnchorPosY(1000, 0.2f).SetEase(Ease.InBack).OnComplete(delegate { Destroy(gameObject); });
	}
	#endregion
}
