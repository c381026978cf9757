/*
 * Runs the start scene, the login screen and the scene loader against a fresh temporary data
 * folder and, for online cases, a local server stub whose port is taken at run time. Each test
 * opens a scene, then polls with WaitFor while frames run until the expected scene or message box
 * shows, and drives the UI by invoking button clicks directly. Message boxes are found by type and
 * their buttons are matched by translated label, so assertions compare against T(key) rather than
 * fixed strings. The constructor resets saves and statics, and Dispose clears the host variable
 * and stops any stub, so no test inherits another's state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ServerStandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The first scene and the login screen (built by stubs/Player's StartScene and LoginScene, as
/// Unity opens them) and the scene flow. Network answers come in on worker threads, so frames are
/// driven at a real pace.
/// </summary>
public class StartTests : EngineTest, IDisposable
{
    private ServerStub _server;

    /// <summary>
    /// Deleting the folder before pointing persistentDataPath at it gives every test an empty save
    /// area. Clearing API_HOST means a test that never calls StartServer runs with no host set.
    /// </summary>
    public StartTests()
    {
        // A new device: empty PlayerPrefs and local saves.
        var device = Path.Combine(Path.GetTempPath(), "start-tests");
        if (Directory.Exists(device)) Directory.Delete(device, true);
        Application.persistentDataPath = device;
        Environment.SetEnvironmentVariable("API_HOST", null);
        Relaunch();
    }

    /// <summary>
    /// This hides the base Dispose with new rather than overriding it, so it calls base.Dispose
    /// itself after clearing the host variable and stopping the stub.
    /// </summary>
    public new void Dispose()
    {
        Environment.SetEnvironmentVariable("API_HOST", null);
        if (_server != null) _server.Dispose();
        base.Dispose();
    }

    [Fact]
    public void OfflineStartEndsOnTheNoNetworkBoxAndYesGoesOnWithLocalData()
    {
        // A device that signed in as a guest before, now without network.
        PlayerPrefs.SetString(LoginGlobal.PrefPelnerixGuestApiKey, "key");
        // Both guest keys are stored, so the start scene has saved credentials to try and ends on
        // the no-network box instead of going to login.
        PlayerPrefs.SetString(LoginGlobal.PrefPelnerixGuestRefreshToken, "refresh");
        var logs = new List<string>();
        Application.LogCallback log = (message, stack, type) => logs.Add(message);
        // The handler is attached before StartScene.Open so the version-check log is caught. It is
        // removed in finally so a failed assert does not leave it feeding later tests.
        Application.logMessageReceived += log;
        try
        {
            StartScene.Open();
            var box = NextBox(null);

            // Each of these singletons must exist once the start scene has run, even offline.
            Assert.All(new Object[] { PetSettingsHandler.Instance, MiniGameLibrary.Instance, AchievementManager.Instance,
                CommonResources.Instance, EvolutionManager.Instance, GameHandler.Instance, ItemManager.Instance,
                MessageBox2.Instance, ScreenFader.Instance, TranslationBase.Instance, Tutos.Instance,
                ShopPackManager.Instance, Pelnerix.OMG.Audio.AudioManager.Get() }, o => Assert.True(o != null));
            Assert.Contains(logs, l => l.StartsWith("Can't check version online"));
            Assert.Equal(T("NoConnectionWarningMessage"), box.Message.text);
            Assert.Equal(new[] { T("YES"), T("RETRY") }, Labels(box));

            // RETRY tries the login again, which ends on the same box.
            Press(box, "RETRY");
            box = NextBox(box);
            Assert.Equal(T("NoConnectionWarningMessage"), box.Message.text);

            // YES goes on with local data: there is none, so a local account is made.
            Press(box, "YES");
            box = NextBox(box);
            Assert.Equal(T("AccountCreateTitle"), box.Message.text);
            box.InputLayout.GetComponentInChildren<InputField>().text = "Momo";
            Press(box, "OK");
            Assert.True(WaitFor(() => Scene() == SceneHandler.Tutorial));
        }
        finally
        {
            Application.logMessageReceived -= log;
        }
        // These checks run after the handler is removed. The new account is saved locally under
        // the typed name, starts with 100 gold and the connection is marked offline.
        var saved = LocalSaveManager.LoadAccount();
        Assert.Equal("Momo", saved.Name);
        Assert.Equal(100, User.Instance.Gold);
        Assert.Equal(ConnectionType.CType.Offline, ConnectionType.Instance.Type);
    }

    [Fact]
    public void OnlineFirstLaunchGoesToLoginWhereAGuestSignsUpAndTheNextLaunchLogsStraightIn()
    {
        StartServer();
        LaunchToLogin();
        var login = LoginScene.Open();

        login.CreateGuestButton.onClick.Invoke();
        CGUProvider terms = null;
        // The wait needs the content to be non-empty, not just the object to exist. The terms text
        // comes from the stub on a worker thread and can arrive frames after the CGUProvider is
        // created.
        Assert.True(WaitFor(() => (terms = Object.FindObjectOfType<CGUProvider>()) != null && terms.Content.text != ""));
        Assert.Equal((string) _server.State.TermsOfUse["content"], terms.Content.text);
        terms.AcceptButton.onClick.Invoke();
        var box = NextBox(null);
        Assert.Equal(T("LinkWarningMessage"), box.Message.text);
        Press(box, "OK");
        Assert.True(WaitFor(() => Scene() == SceneHandler.Tutorial));

        // Single throws if signup made no guest or more than one, so this also proves exactly one
        // platform entry exists.
        var guest = _server.State.Platform.Values.Single();
        Assert.True(guest.Guest);
        Assert.Equal(guest.Login, PlayerPrefs.GetString(LoginGlobal.PrefPelnerixGuestLogin));
        string key = PlayerPrefs.GetString(LoginGlobal.PrefPelnerixGuestApiKey);
        Assert.Equal(1, PlayerPrefs.GetInt("cgu"));

        // Next launch: the stored guest key is refreshed and the game goes on without the login screen.
        Relaunch();
        StartScene.Open();
        Assert.True(WaitFor(() => Scene() != StartScene.Name));
        Assert.Equal(SceneHandler.Tutorial, Scene());
        // A changed key and a still-single platform entry show that the relaunch refreshed the
        // stored guest rather than signing up a new one.
        Assert.NotEqual(key, PlayerPrefs.GetString(LoginGlobal.PrefPelnerixGuestApiKey));
        Assert.Equal(ConnectionType.CType.Online, ConnectionType.Instance.Type);
        Assert.Single(_server.State.Platform);
    }

    [Fact]
    public void AccountLoginNeedsBothFieldsAndTheRightPasswordAndSignInServicesFailWithABox()
    {
        StartServer();
        // The stub is already running when the account is added, so the shared state object is
        // locked around the change.
        lock (_server.State) _server.State.AddAccount("momo", "secret");
        LaunchToLogin();
        var login = LoginScene.Open();

        // The connect button enables only once both login and password hold text. The password's
        // value does not matter, as "wrong" is enough.
        Assert.False(login.PelnerixConnectButton.interactable);
        login.PelnerixLogin.text = "momo";
        Assert.False(login.PelnerixConnectButton.interactable);
        login.PelnerixPassword.text = "wrong";
        Assert.True(login.PelnerixConnectButton.interactable);

        login.PelnerixConnectButton.onClick.Invoke();
        var box = NextBox(null);
        Assert.Equal(T("ErrorOtpFailed"), box.Message.text);
        Press(box, "OK");

        // Google sign-in is not had here: the box says so.
        login.ConnectGoogleButton.onClick.Invoke();
        box = NextBox(box);
        Assert.Equal(T(I18n.GoogleConnectError), box.Message.text);
        Press(box, "OK");

        // Nor is Facebook sign-in: its box has OK only.
        login.ConnectFacebookButton.onClick.Invoke();
        box = NextBox(box);
        Assert.Equal(T(I18n.FacebookConnectError), box.Message.text);
        Assert.Equal(new[] { T("OK") }, Labels(box));
        Press(box, "OK");

        // The Facebook button (BtnFacebookController) reports its failed login the same way.
        var facebookButton = new GameObject("BtnFacebook");
        // Unity holds back Awake and OnEnable while a GameObject is inactive. Activating it only
        // after Btn and Text are assigned lets the controller start with both fields set.
        facebookButton.SetActive(false);
        var facebook = facebookButton.AddComponent<BtnFacebookController>();
        facebook.Btn = facebookButton.AddComponent<Button>();
        facebook.Text = facebookButton.AddComponent<TranslatedText>();
        facebookButton.SetActive(true);
        facebook.Btn.onClick.Invoke();
        box = NextBox(box);
        Assert.Equal(T("FacebookConnectError"), box.Message.text);
        Press(box, "OK");
        // After the error box closes the button is usable again and the scene is still Login.
        Assert.True(facebook.Btn.interactable);
        Assert.Equal(SceneHandler.Login, Scene());

        login.PelnerixPassword.text = "secret";
        login.PelnerixConnectButton.onClick.Invoke();
        Assert.True(WaitFor(() => Scene() == SceneHandler.Tutorial));
        Assert.NotEmpty(PlayerPrefs.GetString(LoginGlobal.PrefPelnerixAccountApikey));
    }

    [Fact]
    public void SceneHandlerLoadsThroughTheLoadingSceneOneLoadAtATime()
    {
        Make<GameHandler>();
        Make<ScreenFader>();
        var scenes = new List<string>();

        SceneHandler.Load(SceneHandler.Main);
        // One frame lets the Main load start, so the Garden request arrives while a load is in
        // progress.
        FrameDriver.Step();
        SceneHandler.Load(SceneHandler.Garden);
        Assert.True(WaitFor(() =>
        {
            // Only changes of active scene are recorded, giving the sequence of scenes rather than
            // one entry per frame.
            if (scenes.LastOrDefault() != Scene()) scenes.Add(Scene());
            return !SceneHandler.LoadingScene;
        }));
        // The empty name is the active scene before any load. Garden is missing because the second
        // request was dropped while Main was loading.
        Assert.Equal(new[] { "", SceneHandler.Loading, SceneHandler.Main }, scenes);

        // Once no load is running, the same request goes through.
        SceneHandler.Load(SceneHandler.Garden);
        Assert.True(WaitFor(() => !SceneHandler.LoadingScene));
        Assert.Equal(SceneHandler.Garden, Scene());
    }

    // ---- the engine's part ----

    /// <summary>What a new launch of the app starts from: no objects, and the statics of a new process.</summary>
    private static void Relaunch()
    {
        // The frame driver is reset before the launch statics, so nothing queued from the previous
        // launch runs in the new one.
        FrameDriver.Reset();
        NewLaunch();
    }

    private void StartServer()
    {
        // Binding to port 0 makes the OS pick a free loopback port. The listener is stopped so the
        // stub can bind that port, and API_HOST is pointed at it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint) probe.LocalEndpoint).Port;
        probe.Stop();
        _server = ServerStub.Start(port);
        Environment.SetEnvironmentVariable("API_HOST", "http://127.0.0.1:" + port);
    }

    private static void LaunchToLogin()
    {
        StartScene.Open();
        // The test first waits until the start scene is left, then requires that it went to Login.
        Assert.True(WaitFor(() => Scene() != StartScene.Name));
        Assert.Equal(SceneHandler.Login, Scene());
    }

    private static string Scene()
    {
        return SceneManager.GetActiveScene().name;
    }

    private static string T(string key)
    {
        return TranslationBase.Instance.GetTranslationFor(key);
    }

    /// <summary>The box that comes after the given one has gone.</summary>
    private static UiMessageBoxController NextBox(UiMessageBoxController previous)
    {
        UiMessageBoxController box = null;
        Assert.True(WaitFor(() => previous == null && (box = Object.FindObjectOfType<UiMessageBoxController>()) != null));
        return box;
    }

    private static string[] Labels(UiMessageBoxController box)
    {
        // The labels come back in hierarchy order, so tests can assert the buttons' order as well
        // as their text.
        return box.ButtonLayout.GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
    }

    private static void Press(UiMessageBoxController box, string key)
    {
        // Single throws unless exactly one button's text equals the translated key, so a missing
        // or duplicated label fails the test.
        box.ButtonLayout.GetComponentsInChildren<Button>().Single(b => b.GetComponentInChildren<Text>().text == T(key)).onClick.Invoke();
    }
}
