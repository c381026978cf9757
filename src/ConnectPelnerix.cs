/*
 * Logs in with a typed login and password. An API key is created and saved under the account
 * PlayerPrefs keys, a token is created with it, and the token is exchanged for a game session.
 * Each step runs the next from its success callback, and every failure goes to OnError. On success
 * the session is installed, the bearer header is set, and LoadNetwork starts with the four
 * navigation callbacks.
 */
using UnityEngine;
using Com.Pelnerix.Haapi.Swagger.Api;
using Com.Pelnerix.Haapi.Swagger.Model;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using IO.Swagger.Client;
using UnityEngine.Events;

public class ConnectPelnerix
{
	public System.Action GoToEggCreation;
	public System.Action GoToMain;
	public System.Action GoToLogin;
	public System.Action OnNoNetwork;

	public void Start(string login, string password)
	{
		Debug.Log("[CONNECT PELNERIX] CreateApiKey");
		// Cleared first so the key request is made without any earlier key in place.
		PelnerixApi.Instance.ApiKey = null;
		PelnerixApi.Instance.CreateApiKey(login, password).
			OnSuccess(CreateToken).
			OnError(OnError).
			Call();
	}

	private void CreateToken(RApiApi<ApiKey> result)
	{
		Debug.Log("[CONNECT PELNERIX] CreateToken");
		var apiKey = result.Data;
		PelnerixApi.Instance.ApiKey = apiKey.Key;

		// Kept under the account keys rather than the guest ones, and ConnectGuest deletes both of
		// these when a guest start begins.
		PlayerPrefs.SetString("pelnerix.account.apiKey", apiKey.Key);
		PlayerPrefs.SetString("pelnerix.account.refreshToken", apiKey.RefreshToken);

		PelnerixApi.Instance.CreateToken().
			OnSuccess(Login).
			OnError(OnError).
			Call();
	}

	private void Login(RAccountApi<Token> result)
	{
		Debug.Log("[CONNECT PELNERIX] AuthLogin");
		var token = result.Data;

		DofusPetsApi.Instance.AuthLoginPelnerix(token._Token).
			OnSuccess(LoadNetwork).
			OnError(OnError).
			Call();
	}

	private void LoadNetwork(Session result)
	{
		Debug.Log("[CONNECT PELNERIX] LaunchConnected");
		DofusPetsSession.Instance.FromNetwork (result);
		PelnerixApi.Instance.StartGameSession();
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
		Debug.LogWarning("[CONNECT PELNERIX] error : " + e.ErrorCode);
		// Code 0 calls OnNoNetwork, codes 601 and 602 show LoginError's box and return to login,
		// and any other code is shown inside a red box whose button calls OnNoNetwork.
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
			var box = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
			box.Message.text = TranslationBase.Instance.GetTranslationFor(I18n.PelnerixConnectError) + " (" +
			e.ErrorCode +					")";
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
