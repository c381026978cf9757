/*
 * Logs in as a guest, reusing what earlier runs saved in PlayerPrefs and creating only what is
 * missing. A saved API key with its refresh token jumps straight to CreateToken, a saved login and
 * password jump to CreateApiKey, and otherwise a new guest account is made. Each step starts the
 * next from its success callback, and every failure lands in OnError. The Pelnerix token is
 * finally exchanged for a game session, which LoadNetwork installs before passing the four
 * navigation callbacks on.
 */
using UnityEngine;
using Com.Pelnerix.Haapi.Swagger.Api;
using Com.Pelnerix.Haapi.Swagger.Model;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using IO.Swagger.Client;
using System.Linq;
using UnityEngine.Events;
using Account = Com.Pelnerix.Haapi.Swagger.Model.Account;

public class ConnectGuest
{
	/// <summary>
	/// Navigation callbacks set by the caller before Start and forwarded unchanged to LoadNetwork.
	/// </summary>
	public System.Action GoToEggCreation;
	public System.Action GoToMain;
	public System.Action GoToLogin;
	public System.Action OnNoNetwork;

	public void Start()
	{
		Debug.Log("[CONNECT GUEST] LoginWithApiKey");
		// Clears the keys saved by a full Pelnerix login, so a guest start leaves only guest
		// credentials stored.
		PlayerPrefs.DeleteKey("pelnerix.account.apiKey");
		PlayerPrefs.DeleteKey("pelnerix.account.refreshToken");
		var apiKey = PlayerPrefs.GetString("pelnerix.guest.apiKey");
		if (string.IsNullOrEmpty(apiKey))
		{
			LoginWithPassword();
			return;
		}
		var refreshToken = PlayerPrefs.GetString("pelnerix.guest.refreshToken");
		if (string.IsNullOrEmpty(refreshToken))
		{
			LoginWithPassword();
			return;
		}
		// Both saved values must be non-empty to reach this point, but only the key is put on the
		// client; the refresh token is merely checked.
		PelnerixApi.Instance.ApiKey = apiKey;
		CreateToken();
	}

	private void LoginWithPassword()
	{
		Debug.Log("[CONNECT GUEST] LoginWithPassword");
		var loginGuestSaved = PlayerPrefs.GetString("pelnerix.guest.login");
		var passwordGuestSaved = PlayerPrefs.GetString("pelnerix.guest.pass");
		if (string.IsNullOrEmpty(loginGuestSaved) || string.IsNullOrEmpty(passwordGuestSaved))
		{
			CreateGuest();
			return;
		}
		CreateApiKey(loginGuestSaved, passwordGuestSaved);
	}

	private void CreateGuest()
	{
		Debug.Log("[CONNECT GUEST] CreateGuest");
		PelnerixApi.Instance.CreateGuest().
			OnSuccess(OnCreateGuestSuccess).
			OnError(OnError).
			Call();
	}

	private void OnCreateGuestSuccess(RAccountApi<Account> result)
	{
		var account = result.Data;
		var loginGuest = account.Login;
		// The generated password arrives only in the X-Password response header, and First throws
		// if that header is absent.
		var passwordGuest = (string) result.RestResponse.Headers.First(param => param.Name == "X-Password").Value;

		// Saved so that a later start can still take the LoginWithPassword path if the API key is
		// lost.
		PlayerPrefs.SetString("pelnerix.guest.login", loginGuest);
		PlayerPrefs.SetString("pelnerix.guest.pass", passwordGuest);
		CreateApiKey(loginGuest, passwordGuest);
	}

	private void CreateApiKey(string login, string password)
	{
		Debug.Log("[CONNECT GUEST] CreateApiKey");
		// Cleared so that no earlier key is in place while a new one is requested.
		PelnerixApi.Instance.ApiKey = null;
		PelnerixApi.Instance.CreateApiKey(login, password).
			OnSuccess(OnCreateApiKeySuccess).
			OnError(OnError).
			Call();
	}

	private void OnCreateApiKeySuccess(RApiApi<ApiKey> result)
	{
		var apiKey = result.Data;
		PelnerixApi.Instance.ApiKey = apiKey.Key;
		PlayerPrefs.SetString("pelnerix.guest.apiKey", apiKey.Key);
		PlayerPrefs.SetString("pelnerix.guest.refreshToken", apiKey.RefreshToken);
		CreateToken();
	}

	private void CreateToken()
	{
		Debug.Log("[CONNECT GUEST] CreateToken");
		PelnerixApi.Instance.CreateToken().
			OnSuccess(Login).
			OnError(OnError).
			Call();
	}

	private void Login(RAccountApi<Token> result)
	{
		Debug.Log("[CONNECT GUEST] AuthLogin");
		var token = result.Data;

		DofusPetsApi.Instance.AuthLoginPelnerix(token._Token).
			OnSuccess(LoadNetwork).
			OnError(OnError).
			Call();
	}

	private void LoadNetwork(Session result)
	{
		Debug.Log("[CONNECT GUEST] LaunchConnected");
		DofusPetsSession.Instance.FromNetwork (result);
		PelnerixApi.Instance.StartGameSession();
		// Later DofusPets requests carry the session Uid as a bearer token, and it is set before
		// LoadNetwork starts.
		DofusPetsApi.Instance.ApiClient.DefaultHeader ["Authorization"] = "Bearer " + result.Uid;
		new LoadNetwork {
			GoToEggCreation = GoToEggCreation,
			GoToMain = GoToMain,
			GoToLogin = GoToLogin,
			OnNoNetwork = OnNoNetwork
		}.Start();
	}

	private void OnError(ApiException e)
	{
		Debug.LogWarning("[CONNECT GUEST] error : " + e.ErrorCode);
		// Handled the same way as in ConnectPelnerix: 0 means no network, and 601 and 602 return to
		// login.
		if (e.ErrorCode == 0)
		{
			OnNoNetwork();
		}
		else if (e.ErrorCode == 601)
		{
			LoginError.ErrorBox(e.ErrorContent);
			if (GoToLogin != null)
				GoToLogin();
		}
		else if (e.ErrorCode == 602)
		{
			LoginError.ErrorBox(e.ErrorContent);
			if (GoToLogin != null)
				GoToLogin();
		}
		else
		{
			// Any other code shows a translated error with the code appended, so 500 ends in "
			// (500)", and pressing the red button runs OnNoNetwork.
			var box = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
			box.Message.text = TranslationBase.Instance.GetTranslationFor(I18n.PelnerixConnectError) +
			" (" + e.ErrorCode + ")";
			box.SetDefaultButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor(I18n.Ok),
				() =>
				{
					if (OnNoNetwork != null)
						OnNoNetwork();
				});
			box.ScrollIn();
		}
	}
}
