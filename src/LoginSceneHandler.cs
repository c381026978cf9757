/*
 * Drives the login screen by wiring buttons to Google, Facebook, Pelnerix-credential and guest
 * sign-in, plus web views for account creation and password recovery. Pelnerix and guest sign-in
 * create a loading canvas stored in _loadingCanvas, then hand callbacks to a connector object;
 * each callback destroys that canvas, and the success callbacks also load the main, tutorial or
 * egg creation scene. Google and Facebook go through LaunchConnected, which stores the session,
 * sets a bearer Authorization header and then runs LoadNetwork with the same callbacks. Guest
 * sign-in first needs accepted terms and a confirmation box. When the network is unavailable, the
 * player can continue offline through LoadLocal.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LoginSceneHandler : MonoBehaviour {
	public Button ConnectGoogleButton;
	public Button ConnectFacebookButton;
	public Button PelnerixConnectButton;
	public InputField PelnerixLogin;
	public InputField PelnerixPassword;
	public Button CreateGuestButton;
	/// <summary>
	/// Holds the loading canvas of the latest Pelnerix or guest attempt; a new attempt overwrites
	/// it, and every completion callback destroys it.
	/// </summary>
	private GameObject _loadingCanvas;
	public Button CreateAccountButton;
	public Button ForgotPasswordButton;

	void Start() {
		ConnectionType.Instance.Type = ConnectionType.CType.Connecting;
		
		ConnectGoogleButton.onClick.AddListener(ConnectGoogle);
		ConnectFacebookButton.onClick.AddListener(ConnectFacebook);
		PelnerixConnectButton.onClick.AddListener(ConnectPelnerix);
		CreateGuestButton.onClick.AddListener(CheckGDPR);

		CreateAccountButton.onClick.AddListener(GoToAccountCreation);
		ForgotPasswordButton.onClick.AddListener(GoToForgotPassword);

		GlobalInputManager.Instance.OnBack(SceneHandler.ApplicationQuitAction);
		// The Pelnerix connect button stays disabled until CheckEmptyFields sees both the login and
		// password filled.
		PelnerixConnectButton.interactable = false;
	}

	/// <summary>
	/// Re-runs the empty-field check on each call, so the connect button tracks the current field
	/// contents.
	/// </summary>
	public void OnEdit() {
		CheckEmptyFields();
	}

	private void CheckEmptyFields() {
		// Enabled only when both fields are non-empty; for example, login "a" with an empty
		// password keeps the button disabled.
		PelnerixConnectButton.interactable = !(string.IsNullOrEmpty(PelnerixLogin.text) || string.IsNullOrEmpty(PelnerixPassword.text));
	}

	private void GoToAccountCreation() {
		GameObject go = Instantiate(GameHandler.Instance.WebViewPrefab);
		SampleWebView webview = go.GetComponent<SampleWebView>();
		// The URL is read from the translation table, so each language can point to its own page;
		// GoToForgotPassword differs only in the key.
		webview.Url = TranslationBase.Instance.GetTranslationFor("CreateAccountUrl");
		webview.Load();
	}

	private void GoToForgotPassword() {
		GameObject go = Instantiate(GameHandler.Instance.WebViewPrefab);
		SampleWebView webview = go.GetComponent<SampleWebView> ();
		webview.Url = TranslationBase.Instance.GetTranslationFor("ForgotPasswordUrl");
		webview.Load();
	}

	private void ConnectGoogle() {
		Debug.Log("[LOGIN] ConnectGoogle");
		new ConnectGoogle(LaunchConnected).Start();
	}

	private void ConnectFacebook() {
		Debug.Log("[LOGIN] ConnectFacebook");
		new ConnectFacebook(LaunchConnected).Start();
	}

	private void ConnectPelnerix() {
		Debug.Log("[LOGIN] ConnectPelnerix");
		_loadingCanvas = Instantiate(GameHandler.Instance.GenericLoadingCanvas);
		new ConnectPelnerix {
			GoToMain = GoToMain,
			GoToEggCreation = GoToEggCreation,
			GoToLogin = () => Destroy(_loadingCanvas),
			OnNoNetwork = OnNoNetwork
		}.Start(PelnerixLogin.text, PelnerixPassword.text);
	}

	private void ConnectGuestMessage() {
		Debug.Log("[LOGIN] ConnectGuestMessage");
		UiMessageBoxController messageBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
		messageBox.Message.text = TranslationBase.Instance.GetTranslationFor("LinkWarningMessage");
		// Only OK continues to ConnectGuest; Cancel is given no action.
		messageBox.AddButton(UiMessageBoxController.Color.Green, TranslationBase.Instance.GetTranslationFor("OK"), ConnectGuest);
		messageBox.SetDefaultButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("CANCEL"), null);
		messageBox.ScrollIn();
	}

	private void CheckGDPR()
	{
		// A value of 1 marks accepted terms; a missing key reads as 0, so a first-time player is
		// shown the terms canvas.
		if (PlayerPrefs.GetInt("cgu") == 1) 
		{
			ConnectGuestMessage();
		}
		else
		{
			CGUProvider cguCanvas = ((GameObject) Instantiate(Resources.Load("Prefabs/cnv_cgu"))).GetComponent<CGUProvider>();
			// Accepting the terms leads to the same confirmation box as the already-accepted path.
			cguCanvas.OnAccept = ConnectGuestMessage;
		}
	}

	private void ConnectGuest() {
		Debug.Log("[LOGIN] ConnectGuest");
		_loadingCanvas = Instantiate(GameHandler.Instance.GenericLoadingCanvas);
		new ConnectGuest {
			GoToMain = GoToMain,
			GoToEggCreation = GoToEggCreation,
			GoToLogin = () => Destroy(_loadingCanvas),
			OnNoNetwork = OnNoNetwork
		}.Start();
	}

	private void LaunchConnected(Com.Pelnerix.Dofuspets.Swagger.Model.Session session) {
		Debug.Log("[LOGIN] LaunchConnected");
		DofusPetsSession.Instance.FromNetwork(session);
		PelnerixApi.Instance.StartGameSession();
		
		// For example, a Uid of "abc" gives the header value "Bearer abc", set as a default header
		// on the client.
		var authHeaderKey = "Bearer " + session.Uid;
		DofusPetsApi.Instance.ApiClient.DefaultHeader["Authorization"] = authHeaderKey;
		
		new LoadNetwork {
			GoToEggCreation = GoToEggCreation,
			GoToMain = GoToMain,
			GoToLogin = () => Destroy(_loadingCanvas),
			OnNoNetwork = OnNoNetwork
		}.Start();
	}

	private void GoToEggCreation() {
		Destroy(_loadingCanvas);
		
		// A player who has not finished tutorial 0 goes to the tutorial before egg creation;
		// LaunchOffline repeats this choice.
		var scene = !User.Instance.IsTutorialDone(0)
			? "Scenes/Tutorial"
			: "Scenes/EggCreation";
		
		SceneHandler.Load(scene);
	}

	private void GoToMain() {
		Destroy(_loadingCanvas);
		SceneHandler.Load("Scenes/main");
	}

	private void OnNoNetwork() {
		Destroy(_loadingCanvas);
		
		UiMessageBoxController messageBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
		messageBox.Message.text = TranslationBase.Instance.GetTranslationFor("NoConnectionWarningMessage");
		messageBox.AddButton(UiMessageBoxController.Color.Green, TranslationBase.Instance.GetTranslationFor("YES"), LaunchOffline);
		messageBox.SetDefaultButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("NO"), null);
		messageBox.ScrollIn();
	}
	
	/// <summary>
	/// Needs no loading canvas because OnNoNetwork has already destroyed it; LoadLocal's first
	/// callback opens main, and its second callback opens the tutorial or egg creation.
	/// </summary>
	private static void LaunchOffline()
	{
		new LoadLocal(
			() => SceneHandler.Load("Scenes/main"),
			() => {
				var scene = !User.Instance.IsTutorialDone(0)
					? "Scenes/Tutorial"
					: "Scenes/EggCreation";
				
				SceneHandler.Load(scene);
			}).Start();
	}
}
