/*
 * Wraps the Facebook SDK behind one shared instance. Awake initializes the SDK, or only activates
 * the app if it is already initialized. Login, Friends and GetPersonnalInfos each return an
 * FcbCall that does its SDK work only when Call is invoked, and Graph results reach the success
 * handlers as a dictionary parsed from the raw JSON.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;
using Facebook.MiniJSON;

public class Fcb
{
    /// <summary>
    /// The private constructor and the static field keep a single instance.
    /// </summary>
    private Fcb() { }
    public static readonly Fcb Instance = new Fcb();
    

    public static void Awake()
    {
        if (!FB.IsInitialized)
            FB.Init(InitCallback, OnHideUnity);
        else
            FB.ActivateApp();
    }

    private static void InitCallback()
    {
        if (FB.IsInitialized)
            FB.ActivateApp();
        else
            Debug.LogWarning("Failed to Initialize the Facebook SDK");
    }

    private static void OnHideUnity(bool isGameShown)
    {
        // Pauses game time while the SDK hides the game: isGameShown false gives a time scale of
        // 0, and true gives 1.
        Time.timeScale = !isGameShown
            ? 0
            : 1;
    }

    public FcbCall Login()
    {
        return new FcbCall(call =>
        {
            // An existing session succeeds at once, without showing the login dialog again.
            if (FB.IsLoggedIn)
            {
                call.NotifySuccess();
            }
            else
            {
                List<string> perms = new List<string>(){"public_profile", "email", "user_friends"};
                FB.LogInWithReadPermissions(perms, _ =>
                {
                    if (FB.IsLoggedIn)
                    {
                        AccessToken aToken = AccessToken.CurrentAccessToken;
                        Debug.Log("User Logged in : " + aToken.UserId);
                        foreach (string perm in aToken.Permissions)
                            Debug.Log(perm);
                        call.NotifySuccess();
                    }
                    else
                    {
                        Debug.LogWarning("User cancelled login");
                        // Any result that leaves the user logged out goes to the error handlers.
                        call.NotifyError();
                    }
                });
            }
        });
    }

    public FcbCall Friends()
    {
        return new FcbCall(call =>
        {
            FB.API("me/friends", HttpMethod.GET, result =>
            {
                if (!string.IsNullOrEmpty(result.Error))
                    call.NotifyError();
                else
                {
                    // The "as" cast yields null if the JSON top level is not an object, and that
                    // null is passed on as the result.
                    var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
                    call.NotifySuccess(dict);
                }
            });
        });
    }

    public FcbCall GetPersonnalInfos()
    {
        return new FcbCall(call =>
        {
            FB.API("me?fields=id,name", HttpMethod.GET, result =>
            {
                if (!string.IsNullOrEmpty(result.Error))
                    call.NotifyError();
                else
                {
                    var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
                    call.NotifySuccess(dict);
                }
            });
        });
    }
}
