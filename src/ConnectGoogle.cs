/*
 * Signs in through Google Play Games, asks for a server auth code and exchanges it for a game
 * session, which is handed to the constructor callback. Activate runs GetAuthCodeForLogin on
 * success, and that feeds AuthLoginGoogle. A failure at either Google step shows the Google error
 * box, a refused code shows the no-account box, and in those cases the callback is not called.
 */
using System;
using UnityEngine;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using GooglePlayGames.BasicApi;
using IO.Swagger.Client;

public class ConnectGoogle
{
	private readonly System.Action<Session> _success;

	public ConnectGoogle(System.Action<Session> success)
	{
		_success = success;
	}

	public void Start()
	{
		Debug.Log("[CONNECT GOOGLE] Authenticate");
		Gpg.Activate(GetAuthCodeForLogin, () =>
		{
			var box = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
			box.Message.text = TranslationBase.Instance.GetTranslationFor(I18n.GoogleConnectError);
			box.SetDefaultButton(UiMessageBoxController.Color.Green, TranslationBase.Instance.GetTranslationFor(I18n.Ok));
			box.ScrollIn();
		});
	}

	/// <summary>
	/// Runs only from Activate's success path, so the auth code is requested for a player who is
	/// already signed in.
	/// </summary>
	private void GetAuthCodeForLogin()
	{
		Debug.Log("[CONNECT GOOGLE] GetAuthCodeForLogin");
		Gpg.GetServerAuthCode(AuthLoginGoogle
		,(status) =>
		{
			var box = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
			box.Message.text = TranslationBase.Instance.GetTranslationFor(I18n.GoogleConnectError);
			box.SetDefaultButton(UiMessageBoxController.Color.Green, TranslationBase.Instance.GetTranslationFor(I18n.Ok));
			box.ScrollIn();
		});
	}

	private void AuthLoginGoogle(string authCode)
	{
		Debug.Log("[CONNECT GOOGLE] AuthLoginGoogle");
	
		// The session is passed to the callback as received, and this class keeps no copy of it.
		DofusPetsApi.Instance.AuthLoginGoogle(authCode).
			OnSuccess(session => { _success(session); }).
			OnError(e =>
				{
					var box = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
					box.Message.text = TranslationBase.Instance.GetTranslationFor(I18n.PelnerixNoAccount);
					box.SetDefaultButton(UiMessageBoxController.Color.Green, TranslationBase.Instance.GetTranslationFor(I18n.Ok));
					box.ScrollIn();
				}).Call();
	}
}
