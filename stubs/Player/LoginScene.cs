// Stand-in for the Unity engine's part of the login screen, Scenes/Login: its handler with the controls wired, and the terms-of-use canvas it loads. Not the real engine or scene (see README.md).
using UnityEngine;
using UnityEngine.UI;

public static class LoginScene
{
    /// <summary>
    /// Builds the screen in the scene that is active (the Start scene has switched to Scenes/Login)
    /// and runs one frame, so that its Start has wired the buttons.
    /// </summary>
    public static LoginSceneHandler Open()
    {
        var terms = new GameObject("cnv_cgu");
        Resources.Register("Prefabs/cnv_cgu", terms);
        var cgu = terms.AddComponent<CGUProvider>();
        cgu.Content = Control<Text>(terms, "Content");
        cgu.AcceptButton = Control<Button>(terms, "Accept");

        var scene = new GameObject("LoginSceneHandler");
        scene.SetActive(false);
        var login = scene.AddComponent<LoginSceneHandler>();
        login.ConnectGoogleButton = Control<Button>(scene, "Google");
        login.ConnectFacebookButton = Control<Button>(scene, "Facebook");
        login.PelnerixConnectButton = Control<Button>(scene, "Connect");
        login.PelnerixLogin = Control<InputField>(scene, "Login");
        login.PelnerixPassword = Control<InputField>(scene, "Password");
        login.CreateGuestButton = Control<Button>(scene, "Guest");
        login.CreateAccountButton = Control<Button>(scene, "CreateAccount");
        login.ForgotPasswordButton = Control<Button>(scene, "ForgotPassword");
        // The scene has the two fields call OnEdit as they change.
        login.PelnerixLogin.onValueChanged.AddListener(_ => login.OnEdit());
        login.PelnerixPassword.onValueChanged.AddListener(_ => login.OnEdit());
        scene.SetActive(true);
        FrameDriver.Step();
        return login;
    }

    private static T Control<T>(GameObject parent, string name) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }
}
