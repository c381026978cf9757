using System;
using UnityEngine;
using FB = Facebook.Unity.FB;
using FBResult = Facebook.Unity.IResult;
using Facebook.Unity;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using IO.Swagger.Client;

/// <summary>
/// Signs in to Facebook and exchanges its token for a game session, passed to the constructor
/// callback. A failed sign-in shows the Facebook error box, a refused token the no-account box, and
/// the callback is then never called.
/// </summary>
public class ConnectFacebook
{
	private readonly System.Action<Session> _success;

	public ConnectFacebook(System.Action<Session> success)
	{
		_success = success;
	}

	public void Start()
	{
		Debug.Log("[CONNECT FACEBOOK] Authenticate");
		Fcb.Instance.Login().OnSuccess(_ => AuthLoginFacebook(AccessToken.CurrentAccessToken.TokenString)).Onerror(() =>
		{
			var box = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
			box.Message.text = TranslationBase.Instance.GetTranslationFor(I18n.FacebookConnectError);
			box.SetDefaultButton(UiMessageBoxController.Color.Green, TranslationBase.Instance.GetTranslationFor(I18n.Ok));
			box.ScrollIn();
		}).Call();
	}

	private void AuthLoginFacebook(string authCode)
	{
		Debug.Log("[CONNECT FACEBOOK] AuthLoginFacebook");

		DofusPetsApi.Instance.AuthLoginFacebook(authCode).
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
