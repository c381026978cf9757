/*
 * Signs the player in to Google Play Games and links the game server account to it. Activate
 * configures and activates the platform, then authenticates; SoftAuthenticate does the same
 * sign-in only while the player has not declined it. OnAuthenticate records the outcome in
 * PlayerPrefs and, on success, checks the user's stored credentials, calling Link when no Google
 * link exists. Link fetches a server auth code and sends it to the server, and a failure there
 * shows a translated message box whose OK button runs onError.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System;

public class Gpg
{
    /// <summary>
    /// PlayerPrefs key for the sign-in choice: 1 after a successful sign-in, -1 after a failed one
    /// or after SignOut.
    /// </summary>
    private const string PrefGooglePlayAccept = "google.play.accept";

    public static void Activate(Action onSuccess, Action onError)
    {
        // Builds a default configuration and installs it as the platform instance that the other
        // methods reach through PlayGamesPlatform.Instance.
        var config = new PlayGamesClientConfiguration.Builder()
            .Build();
        PlayGamesPlatform.InitializeInstance(config);

        PlayGamesPlatform.DebugLogEnabled = false;
        PlayGamesPlatform.Activate();

        Authenticate(onSuccess, onError);
    }

    public static void SoftAuthenticate(Action onSuccess, Action onError)
    {
        // A missing key on first run, or a positive stored value, allows the sign-in attempt. A
        // stored -1 skips it and reports an error at once, for example after SignOut.
        if (!PlayerPrefs.HasKey(PrefGooglePlayAccept) || PlayerPrefs.GetInt(PrefGooglePlayAccept) > 0)
            PlayGamesPlatform.Instance.Authenticate(success => OnAuthenticate(onSuccess, onError, success));
        else
        {
            if (onError != null)
                onError();
        }
    }

    public static bool IsAuthenticated()
    {
        return PlayGamesPlatform.Instance.IsAuthenticated();
    }

    public static void Authenticate(Action onSuccess, Action onError)
    {
        PlayGamesPlatform.Instance.Authenticate(success => OnAuthenticate(onSuccess, onError, success));
    }

    public static void SignOut()
    {
        // Storing -1 stops later SoftAuthenticate calls from signing in until an explicit
        // Authenticate succeeds.
        PlayerPrefs.SetInt(PrefGooglePlayAccept, -1);
        PlayGamesPlatform.Instance.SignOut();
    }

    static void OnAuthenticate(Action onSuccess, Action onError, bool success)
    {
        Debug.Log("GPG.Authenticate : " + success);
        // Every attempt overwrites the stored choice, so a single failed attempt also blocks
        // SoftAuthenticate.
        PlayerPrefs.SetInt(PrefGooglePlayAccept, success ? 1 : -1);
        if (!success)
        {
            if (onError != null)
                onError();
        }
        else
        {
            NetCache.Instance.Credential(User.Instance.Uid, cred =>
            {
                // An empty Google field means the server account has no Google link yet.
                if (string.IsNullOrEmpty(cred.Google))
                    Link(onSuccess, onError);
                else if (onSuccess != null)
                    onSuccess();
            });
        }
    }

    static void Link(Action onSuccess, Action onError)
    {
        GetServerAuthCode(
            code =>
            {
                // The server receives the auth code, not a token, to make the link.
                DofusPetsApi.Instance.CredLinkGoogle(code)
                    .OnSuccess(() =>
                    {
                        if (onSuccess != null)
                            onSuccess();
                    })
                    .OnError((IO.Swagger.Client.ApiException e) =>
                    {
                        UnityEngine.Debug.LogWarning("Unable to link to Facebook : " + e.ErrorCode);
                        UiMessageBoxController msgBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
                        msgBox.Message.text = TranslationBase.Instance.GetTranslationFor("GoogleConnectError");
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
            },
            codes =>
            {
                UnityEngine.Debug.LogWarning("Unable to link to Facebook : " + codes);
                UiMessageBoxController msgBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
                msgBox.Message.text = TranslationBase.Instance.GetTranslationFor("GoogleConnectError");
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
            }
        );
    }

    public static void GetServerAuthCode(Action<string> onSuccess, Action<CommonStatusCodes> onError)
    {
        PlayGamesPlatform.Instance.GetServerAuthCode((CommonStatusCodes status, string code) =>
        {
            Debug.Log("GPG.GetServerAuthCode : " + status);
            switch (status)
            {
            // Both success statuses, cached or fresh, pass the code on.
            case CommonStatusCodes.SuccessCached:
            case CommonStatusCodes.Success:
                onSuccess(code);
                break;

            // Each listed failure status is passed to onError unchanged.
            case CommonStatusCodes.ServiceMissing:
            case CommonStatusCodes.ServiceVersionUpdateRequired:
            case CommonStatusCodes.ServiceDisabled:
            case CommonStatusCodes.SignInRequired:
            case CommonStatusCodes.InvalidAccount:
            case CommonStatusCodes.ResolutionRequired:
            case CommonStatusCodes.NetworkError:
            case CommonStatusCodes.InternalError:
            case CommonStatusCodes.ServiceInvalid:
            case CommonStatusCodes.DeveloperError:
            case CommonStatusCodes.LicenseCheckFailed:
            case CommonStatusCodes.Error:
            case CommonStatusCodes.Interrupted:
            case CommonStatusCodes.Timeout:
            case CommonStatusCodes.Canceled:
            case CommonStatusCodes.ApiNotConnected:
            case CommonStatusCodes.AuthApiInvalidCredentials:
            case CommonStatusCodes.AuthApiAccessForbidden:
            case CommonStatusCodes.AuthApiClientError:
            case CommonStatusCodes.AuthApiServerError:
            case CommonStatusCodes.AuthTokenError:
            case CommonStatusCodes.AuthUrlResolution:
                onError(status);
                break;

            default:
                // Any status not listed throws inside the callback instead of calling either
                // handler.
                throw new NotImplementedException("GPG:GPG:GetServerAuthCode => Missing case");
            }
        });
    }
}
