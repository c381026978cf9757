/*
 * Logs in online by choosing stored credentials in a fixed order: the account API key with its
 * refresh token, then the guest key with its refresh token, then the stored guest login and
 * password to create a new key. Every path then requests a token, exchanges it for a DofusPets
 * session and hands off to LoadNetwork with the same four callbacks. All API errors go through
 * OnError. Keys and tokens persist in PlayerPrefs.
 */
using System;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using Com.Pelnerix.Haapi.Swagger.Api;
using Com.Pelnerix.Haapi.Swagger.Model;
using UnityEngine;
using Account = Com.Pelnerix.Haapi.Swagger.Model.Account;

public class LoginGlobal
{
	/// <summary>
	/// Preference keys for PlayerPrefs. Account and guest credentials are kept under separate keys.
	/// </summary>
	public const string PrefPelnerixAccountApikey = "pelnerix.account.apiKey";
	public const string PrefPelnerixAccountRefreshToken = "pelnerix.account.refreshToken";
	public const string PrefPelnerixGuestApiKey = "pelnerix.guest.apiKey";
	public const string PrefPelnerixGuestRefreshToken = "pelnerix.guest.refreshToken";
	public const string PrefPelnerixGuestLogin = "pelnerix.guest.login";
	public const string PrefPelnerixGuestPassword = "pelnerix.guest.pass";

	public Action GoToEggCreation;
	public Action GoToMain;
	public Action GoToLogin;
	public Action OnNoNetwork;

	public void Start()
	{
		Debug.Log("[LOGIN GLOBAL] Start");

		string apiKey = PlayerPrefs.GetString(PrefPelnerixAccountApikey);
		if (string.IsNullOrEmpty(apiKey))
		{
			LoginWithGuestApiKey();
			return;
		}

		string refreshToken = PlayerPrefs.GetString(PrefPelnerixAccountRefreshToken);
		// A key without a refresh token cannot be renewed, so this goes to the login screen and
		// does not fall back to the guest path.
		if (string.IsNullOrEmpty(refreshToken))
		{
			GoToLogin.Invoke();
			return;
		}

		PelnerixApi.Instance.ApiKey = apiKey;
		Debug.Log("[LOGIN GLOBAL] Refresh Pelnerix ApiKey");
		// On success the refreshed key replaces the current one on the client, and both new values
		// are persisted before the token step.
		PelnerixApi.Instance.RefreshApiKey(refreshToken).OnSuccess(result =>
		{
			ApiKey aKey = result.Data;
			PelnerixApi.Instance.ApiKey = aKey.Key;
			PlayerPrefs.SetString(PrefPelnerixAccountApikey, aKey.Key);
			PlayerPrefs.SetString(PrefPelnerixAccountRefreshToken, aKey.RefreshToken);
			PlayerPrefs.Save();
			CreateToken();
		}).OnError(OnError).Call();
	}

	public void LoginWithGuestApiKey()
	{
		Debug.Log("[LOGIN GLOBAL] LoginWithGuestApiKey");

		string apiKey = PlayerPrefs.GetString(PrefPelnerixGuestApiKey);
		if (string.IsNullOrEmpty(apiKey))
		{
			LoginWithPassword();
			return;
		}

		string refreshToken = PlayerPrefs.GetString(PrefPelnerixGuestRefreshToken);
		if (string.IsNullOrEmpty(refreshToken))
		{
			GoToLogin.Invoke();
			return;
		}

		PelnerixApi.Instance.ApiKey = apiKey;
		Debug.Log("[LOGIN GLOBAL] Refresh Guest ApiKey");
		PelnerixApi.Instance.RefreshApiKey(refreshToken).OnSuccess(result =>
		{
			ApiKey aKey = result.Data;
			PelnerixApi.Instance.ApiKey = aKey.Key;
			PlayerPrefs.SetString(PrefPelnerixGuestApiKey, aKey.Key);
			PlayerPrefs.SetString(PrefPelnerixGuestRefreshToken, aKey.RefreshToken);
			PlayerPrefs.Save();
			CreateToken();
		}).OnError(OnError).Call();
	}

	private void LoginWithPassword()
	{
		Debug.Log("[LOGIN GLOBAL] LoginWithPassword");
		string login = PlayerPrefs.GetString(PrefPelnerixGuestLogin);
		string password = PlayerPrefs.GetString(PrefPelnerixGuestPassword);
		// If either the login or the password is missing, no request is made.
		if (string.IsNullOrEmpty(login) || string.IsNullOrEmpty(password))
		{
			Debug.Log("[LOGIN GLOBAL] No account stored");
			GoToLogin.Invoke();
			return;
		}
		CreateApiKey(login, password);
	}

	private void CreateApiKey(string login, string password)
	{
		Debug.Log("[LOGIN GLOBAL] CreateApiKey");
		// Any key left on the client is cleared before credentials are sent.
		PelnerixApi.Instance.ApiKey = string.Empty;
		PelnerixApi.Instance.CreateApiKey(login, password).OnSuccess(OnCreateApiKey).OnError(OnError).Call();
	}

	/// <summary>
	/// The new key pair is stored under the guest preference keys, so the next Start takes the
	/// guest refresh path instead of sending the password again.
	/// </summary>
	private void OnCreateApiKey(RApiApi<ApiKey> result)
	{
		ApiKey aKey = result.Data;
		PelnerixApi.Instance.ApiKey = aKey.Key;
		PlayerPrefs.SetString(PrefPelnerixGuestApiKey, aKey.Key);
		PlayerPrefs.SetString(PrefPelnerixGuestRefreshToken, aKey.RefreshToken);
		CreateToken();
	}

	private void CreateToken()
	{
		Debug.Log("[LOGIN GLOBAL] CreateToken");
		PelnerixApi.Instance.CreateToken().OnSuccess(Login).OnError(OnError).Call();
	}

	/// <summary>
	/// The Pelnerix token is exchanged for a DofusPets session.
	/// </summary>
	private void Login(RAccountApi<Token> result)
	{
		Token token = result.Data;

		Debug.Log("[LOGIN GLOBAL] AuthLogin");
		DofusPetsApi.Instance.AuthLoginPelnerix(token._Token).OnSuccess(LaunchConnected).OnError(OnError).Call();
	}

	private void LaunchConnected(Session session)
	{
		Debug.Log("[LOGIN GLOBAL] LaunchConnected");
		DofusPetsSession.Instance.FromNetwork(session);
		PelnerixApi.Instance.StartGameSession();
		// The session Uid becomes the bearer value in the client's default headers, so every later
		// DofusPetsApi call, including those made by LoadNetwork, carries it. It has to be set
		// before LoadNetwork starts.
		string authorization = "Bearer " + session.Uid;
		DofusPetsApi.Instance.ApiClient.DefaultHeader["Authorization"] = authorization;
		new LoadNetwork
		{
			GoToEggCreation = GoToEggCreation,
			GoToMain = GoToMain,
			GoToLogin = GoToLogin,
			OnNoNetwork = OnNoNetwork
		}.Start();
	}

	/// <summary>
	/// Error code 0 means no connection. Codes 601 and 602 carry a reason body that LoginError
	/// shows before returning to login. Any other code shows a generic box with the code and then
	/// returns to login.
	/// </summary>
	private void OnError(IO.Swagger.Client.ApiException e)
	{
		Debug.LogWarning("[LOGIN GLOBAL] error : " + e.ErrorCode);
		if (e.ErrorCode == 0)
		{
			OnNoNetwork.Invoke();
		}
		else if (e.ErrorCode == 601)
		{
			LoginError.ErrorBox(e.ErrorContent, () =>
			{
				GoToLogin.Invoke();
			});
		}
		else if (e.ErrorCode == 602)
		{
			LoginError.ErrorBox(e.ErrorContent, () =>
			{
				GoToLogin.Invoke();
			});
		}
		else
		{
			UiMessageBoxController box = MessageBox2.Instance.Create();
			box.Message.text = TranslationBase.Instance.GetTranslationFor("PelnerixConnectError") + " (" + e.ErrorCode + ")";
			box.SetDefaultButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("OK"), () =>
			{
				GoToLogin.Invoke();
			});
			box.ScrollIn();
		}
	}
}
