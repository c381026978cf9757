/*
 * Signs the player in to Facebook and makes sure the game server account is linked to it. Login
 * runs the Fcb login call, then fetches the current user's stored credentials; if no Facebook link
 * exists, Link sends the current access token to the server. Any failure shows a translated
 * message box, and onError runs only after the player presses its OK button.
 */
using System;

using UnityEngine;
using Com.Pelnerix.Dofuspets.Swagger.Api;
using IO.Swagger.Client;
using Facebook.Unity;

public class FacebookManager
{
	public FacebookManager()
    {
	}
	
	public static void Login(System.Action onSuccess, System.Action onError)
    {
        Fcb.Instance.Login().OnSuccess(_ =>
        {
            NetCache.Instance.Credential(User.Instance.Uid, cred =>
            {
                // An empty Facebook field means the account is not linked yet, so the token is
                // linked before onSuccess runs.
                if (string.IsNullOrEmpty(cred.Facebook))
                    Link(onSuccess, onError);
                else if (onSuccess != null)
                    onSuccess();
            });
        }).Onerror(() =>
        {
            UnityEngine.Debug.LogWarning("Unable to connect to Facebook");
            UiMessageBoxController msgBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
            msgBox.Message.text = TranslationBase.Instance.GetTranslationFor("FacebookConnectError");
            msgBox.SetDefaultButton(
                UiMessageBoxController.Color.Red,
                TranslationBase.Instance.GetTranslationFor("OK"),
                () =>
                {
                    if (onError != null)
                        onError();
                }
                );
            msgBox.ScrollIn();
        }).Call();
	}

    static void Link(System.Action onSuccess, System.Action onError)
    {
        // Reads the token left by the successful Fcb login, so Link is reached only from that
        // success path.
        DofusPetsApi.Instance.CredLinkFacebook(AccessToken.CurrentAccessToken.TokenString)
            .OnSuccess(() =>
            {
                if (onSuccess != null)
                    onSuccess();
            })
            .OnError((IO.Swagger.Client.ApiException e) =>
            {
                UnityEngine.Debug.LogWarning("Unable to link to Facebook : " + e.ErrorCode);
                UiMessageBoxController msgBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
                msgBox.Message.text = TranslationBase.Instance.GetTranslationFor("FacebookConnectError");
                msgBox.SetDefaultButton(
                    UiMessageBoxController.Color.Red,
                    TranslationBase.Instance.GetTranslationFor("OK"),
                    () =>
                    {
                        if (onError != null)
                            onError();
                    }
                );
                msgBox.ScrollIn();
            })
            .Call();
    }
}
