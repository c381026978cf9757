/*
 * Runs the start scene. Awake caps the frame rate, sets the client user agents, spawns the logo,
 * star and loading animations, and installs a process-wide certificate check. The first Update
 * starts one coroutine. It waits for the logo clip, instantiates fifteen manager prefabs in a
 * fixed order while moving the egg progress bar, and then checks the store for a newer build. An
 * out-of-date result ends with a blocking popup. Otherwise platform services connect and a login
 * object receives callbacks that end in LoadScene, which keeps the next scene inactive until the
 * exit animation finishes.
 */
using System.Collections;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Pelnerix.OMG.Audio;
using DG.Tweening;
using UnityEngine;
using System.Text.RegularExpressions;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class StartSceneHandler : MonoBehaviour 
{
    public StartUiController UiController;
    public StartBackgroundController BackgroundController;
    public StartCloudController CloudController;
    /// <summary>
    /// Parents for the spawned animations: BG1 gets the stars, UIRoot the logo, and ProgressRoot
    /// the spinner and the egg.
    /// </summary>
    public Transform BG1;
    public RectTransform UIRoot;
    public RectTransform ProgressRoot;
    /// <summary>
    /// Set on the first Update so that LoadInitializers starts only once.
    /// </summary>
    private bool _loading;
    /// <summary>
    /// Seconds granted, after the store request has returned, for the version check to finish;
    /// LoadInitializers counts it down each frame.
    /// </summary>
    private float _versionCheckTimeOut = 3;
    /// <summary>
    /// Set when the store check reaches its end (match or no match) or when the timeout expires; an
    /// exception inside the check leaves it false.
    /// </summary>
    private bool _versionChecked = false;
    /// <summary>
    /// True only when the online version is newer; it stops the load sequence before login.
    /// </summary>
    private bool _outOfDate = false;

    private void Awake()
    {
        Application.targetFrameRate = 30;
        InitializeUserAgents();
        // SpawnAnimations must fill UiController.Logo here, because the first Update starts
        // LoadInitializers, which reads it.
        SpawnAnimations();
        // ServicePointManager's callback is global, so it applies to .NET web requests made
        // anywhere in the process after this call.
        InitializeSslValidation();
    }

    /// <summary>
    /// Downloads the store listing page, pulls the current version out of its HTML and compares it
    /// with the local build; a newer online version triggers OnBadVersion.
    /// </summary>
    private IEnumerator IsAndroidUpToDateBuild()
    {
        using (WWW www = new WWW("https://play.google.com/store/apps/details?id=com.pelnerix.dofuspets"))
        {
            // Yielding the WWW suspends the coroutine until the download completes or fails.
            yield return www;

            string content = www.text;

            try
            {
                // Group 1 takes three single digits joined by any single character, because the
                // dots are unescaped (e.g. 1.4.2). It must sit directly before a closing span on
                // the same line as Current Version, and the greedy prefix picks the last such run.
                Match regex = Regex.Match(content, @"Current Version.*([0-9].[0-9].[0-9])</span>.*");
                if (regex.Success)
                {
                    Group regexCapture = regex.Groups[1];
                    _outOfDate = !IsUpToDate(regexCapture.Value);
                    if (_outOfDate)
                    {
                        OnBadVersion();
                    }
                }
                else
                {
                    Debug.LogError("Can't check version online");
                }

                // This runs on a match and on a miss, so only an exception leaves _versionChecked
                // false and makes LoadInitializers wait out the timeout.
                _versionChecked = true;
            }
            catch (System.Exception e)
            {
                Debug.LogError("Can't check version online " + e);
            }
        }
    }

    /// <summary>
    /// Same check against the App Store lookup JSON: the online version is the text between the
    /// first version":" and the next quote, e.g. ..."version":"1.5.0",... gives 1.5.0.
    /// </summary>
    private IEnumerator IsIOsUpToDateBuild()
    {
        using (WWW www = new WWW("http://itunes.apple.com/lookup?bundleId=com.pelnerix.dofuspets"))
        {
            yield return www;

            string content = www.text;

            try
            {
                var versionStr = "version\":\"";
                var versionContent = content.Substring(content.IndexOf(versionStr) + versionStr.Length);
                var onlineVersion = versionContent.Substring(0, versionContent.IndexOf("\""));
                _outOfDate = !IsUpToDate(onlineVersion);
                if (_outOfDate)
                {
                    OnBadVersion();
                }
                _versionChecked = true;
            }
            catch (System.Exception e)
            {
                Debug.LogError("Can't check version online " + e);
            }
        }
    }

    /// <summary>
    /// Only major and minor decide the result. For example, local 1.4.0 against online 1.3.9 is up
    /// to date, 1.2.5 against 1.3.0 is not, and 1.3.0 against 1.3.7 is. The build parts are still
    /// parsed, so either string with fewer than three numeric parts throws.
    /// </summary>
    private bool IsUpToDate(string onlineVersion)
    {
        try
        {
            var localVersions = Application.version.Split('.');
            int localMajor = int.Parse(localVersions[0]);
            int localMinor = int.Parse(localVersions[1]);
            int localBuild = int.Parse(localVersions[2]);

            var remoteVersions = onlineVersion.Split('.');
            int remoteMajor = int.Parse(remoteVersions[0]);
            int remoteMinor = int.Parse(remoteVersions[1]);
            int remoteBuild = int.Parse(remoteVersions[2]);

            return localMajor > remoteMajor || (localMajor == remoteMajor && localMinor >= remoteMinor);
        }
        catch (System.Exception e)
        {
            Debug.LogError("Can't check version online " + e);
            // Any parse failure counts as up to date, so a malformed version string never blocks
            // the player.
            return true;
        }
    }

    /// <summary>
    /// The popup's only button opens the store listing and quits the application; LoadInitializers
    /// stops after an out-of-date result, so this popup is the end of the start flow.
    /// </summary>
    private void OnBadVersion()
    {
        MainThread.Call(() =>
        {
            var box = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
            box.Message.text = TranslationBase.Instance.GetTranslationFor("BadClientVersion");
            box.SetDefaultButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("OK"), () =>
            {
                Application.OpenURL("market://details?id=com.pelnerix.dofuspets");
                Application.Quit();
            });
            box.ScrollIn();
        });
    }

    /// <summary>
    /// The delegate is created only on the first call and then reused from the static field.
    /// </summary>
    private static void InitializeSslValidation()
    {
        if (UserCertificateValidationCallback == null)
        {
            UserCertificateValidationCallback = CheckSelfSignedCertificate;
        }

        ServicePointManager.ServerCertificateValidationCallback = UserCertificateValidationCallback;
    }

    /// <summary>
    /// A certificate with exactly this subject is accepted only when its SHA-1 thumbprint, which
    /// Thumbprint returns as uppercase hex, matches this constant by exact string comparison.
    /// </summary>
    private const string CertSubject = "CN=Dofus Pets Server, OU=Dofus Pets, O=Pelnerix, L=Roubaix, S=Nord, C=FR";
    private const string CertThumbPrint = "A8177F3347714F6F6F985F79A28B67B2A12CE794";

    /// <summary>
    /// Checks run in this order: the pinned subject first, then no policy errors, then errors that
    /// are chain errors alone. For example, a name mismatch together with chain errors is rejected,
    /// because the combined flags no longer equal RemoteCertificateChainErrors.
    /// </summary>
    public static bool CheckSelfSignedCertificate(System.Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {
        var dofusCertCheck = true;

        if (certificate.Subject == CertSubject)
        {
            if (((X509Certificate2)certificate).Thumbprint != CertThumbPrint)
            {
                // Marks BadVersion on the API singleton before the connection is refused.
                DofusPetsApi.Instance.BadVersion = true;
                return false;
            }
            return true;
        }

        if (sslPolicyErrors == SslPolicyErrors.None)
        {
            return true;
        }

        if (sslPolicyErrors != SslPolicyErrors.RemoteCertificateChainErrors)
        {
            return false;
        }

        // For each status entry, the chain is rebuilt with revocation checking off, no
        // verification flags and a one-minute retrieval timeout. Any failed rebuild makes the
        // result false. If ChainStatus is empty, the loop is skipped and true is returned.
        foreach (X509ChainStatus status in chain.ChainStatus)
        {
            chain.ChainPolicy.RevocationFlag = X509RevocationFlag.ExcludeRoot;
            chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            chain.ChainPolicy.UrlRetrievalTimeout = new System.TimeSpan(0, 1, 0);
            chain.ChainPolicy.VerificationFlags = X509VerificationFlags.NoFlag;
            bool chainIsValid = chain.Build((X509Certificate2)certificate);
            if (!chainIsValid)
            {
                dofusCertCheck = false;
            }
        }

        return dofusCertCheck;
    }

    //To avoid new allocs GC everytime you call this
    private static System.Net.Security.RemoteCertificateValidationCallback UserCertificateValidationCallback;


    /// <summary>
    /// Both API clients send the same prefix followed by Application.version plus a fixed fourth
    /// part, e.g. version 1.4.0 becomes 1.4.0.112.
    /// </summary>
    private static void InitializeUserAgents()
    {
        var clientVersion = Application.version + "." + 112;
        DofusPetsApi.Instance.ApiClient.RestClient.UserAgent = "DofusPets-client/" + clientVersion;
        PelnerixApi.Instance.UserAgent = "DofusPets-client/" + clientVersion;
    }

    /// <summary>
    /// Instantiates four animation prefabs from Resources, parents each under its root and hands
    /// its GAFBakedMovieClip to the controller that drives it; SetProgress, FadeAlpha and LoadScene
    /// later rely on these references.
    /// </summary>
    private void SpawnAnimations()
    {
        //Spawn star animation
        var star = Instantiate(Resources.Load<GameObject>("flash/ui/etoile"));
        star.transform.SetParent(BG1);
        // The star clip is shrunk to a hundredth in x and y under BG1.
        star.transform.localScale = new Vector3(0.01f, 0.01f, 0.1f);
        star.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        BackgroundController.Stars = star.GetComponent<GAF.Core.GAFBakedMovieClip>();

        //Spawn Main logo animation
        var star2 = Instantiate(Resources.Load<GameObject>("flash/ui/logo_apparition"));
        star2.transform.SetParent(UIRoot);
        star2.transform.localScale = Vector3.one;
        star2.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        UiController.Logo = star2.GetComponent<GAF.Core.GAFBakedMovieClip>();

        //Spawn loading roto animation
        var star3 = Instantiate(Resources.Load<GameObject>("flash/ui/egg_loading_tourni"));
        star3.transform.SetParent(ProgressRoot);
        star3.transform.localScale = Vector3.one;
        star3.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        UiController.Roto = star3.GetComponent<GAF.Core.GAFBakedMovieClip>();

        //Spawn loading egg animation
        var star4 = Instantiate(Resources.Load<GameObject>("flash/ui/egg_loading_loader"));
        star4.transform.SetParent(ProgressRoot);
        star4.transform.localScale = Vector3.one;
        // The egg loader sits 60 units below the spinner on the shared ProgressRoot.
        star4.transform.localPosition = new Vector3(0.0f, -60.0f, 0.0f);
        UiController.Egg = star4.GetComponent<GAF.Core.GAFBakedMovieClip>();
    }

    private void Update()
    {
        if (_loading)
        {
            return;
        }
        _loading = true;
        StartCoroutine(LoadInitializers());
    }

    private IEnumerator LoadInitializers()
    {
        // Polls every 0.1 s until the logo clip reports isLoaded; LoadScene later waits on this
        // clip's frames.
        while (!UiController.Logo.isLoaded)
        {
            yield return new WaitForSeconds(0.1f);
        }

        // Each prefab is instantiated in turn and the bar advances by 1/30 after each one, so the
        // fifteen loads fill it to 0.5 and LoadScene covers the second half.
        yield return LoadInitializer("PetSettings");
        UiController.SetProgress(1f / 30f);
        yield return LoadInitializer("AudioManager");
        // Subscribed only after the AudioManager prefab has been instantiated; the loading music
        // starts when the manager raises its loaded event.
        AudioManager.Get().OnAudioManagerLoaded += () =>
        {
            AudioManager.Play("event:/MUS/MUS_Loading");
        };
        UiController.SetProgress(2f / 30f);
        yield return LoadInitializer("MiniGameLibrary");
        UiController.SetProgress(3f / 30f);
        yield return LoadInitializer("AchievementManager");
        UiController.SetProgress(4f / 30f);
        yield return LoadInitializer("CommonResources");
        UiController.SetProgress(5f / 30f);
        yield return LoadInitializer("EvolutionManager");
        UiController.SetProgress(6f / 30f);
        yield return LoadInitializer("FacebookManager");
        UiController.SetProgress(7f / 30f);
        yield return LoadInitializer("GameHandler");
        UiController.SetProgress(8f / 30f);
        yield return LoadInitializer("ItemManager");
        UiController.SetProgress(9f / 30f);
        yield return LoadInitializer("MessageBox2");
        UiController.SetProgress(10f / 30f);
        yield return LoadInitializer("Reporter");
        UiController.SetProgress(11f / 30f);
        yield return LoadInitializer("ScreenFader");
        UiController.SetProgress(12f / 30f);
        yield return LoadInitializer("TranslationBase");
        UiController.SetProgress(13f / 30f);
        yield return LoadInitializer("Tutos");
        UiController.SetProgress(14f / 30f);
        yield return LoadInitializer("ShopPackManager");
        UiController.SetProgress(15f / 30f);
        NotificationManager.CancelNotifications();

        // MessageBox2 and TranslationBase are already loaded at this point, and OnBadVersion needs
        // both. The store check runs to completion first. The loop below then spins only when the
        // check threw an exception; it gives up after _versionCheckTimeOut seconds (about 90
        // frames for 3 s at 30 fps) and treats the build as current.
        yield return StartCoroutine(IsAndroidUpToDateBuild());
        Debug.Log("Version check tout " + _versionCheckTimeOut);
        while (!_versionChecked)
        {
            _versionCheckTimeOut -= Time.deltaTime;
            if (_versionCheckTimeOut <= 0)
            {
                _versionChecked = true;
                _outOfDate = false;
            }

            yield return new WaitForEndOfFrame();
        }

        if (_outOfDate)
        {
            //We should stop the loading screen process... Popup is already created
            yield break;
        }

        //Initialize IAP
        IapInitialize();
        //Authentication to Google Play Games services
        ConnectGpg();
        //Connect game center
        ConnectGameCenter();
        //Authentification Facebook
        ConnectFacebook();
        //Authentification Pelnerix
        LoginPelnerix();
    }

    /// <summary>
    /// Loads Prefabs/&lt;name&gt; asynchronously, waits for it, then instantiates one copy, so the
    /// manager exists before the caller's next step.
    /// </summary>
    private IEnumerator LoadInitializer(string prefabName)
    {
        var asset = Resources.LoadAsync("Prefabs/" + prefabName);
        yield return asset;
        Instantiate(asset.asset);
    }

    private static void IapInitialize()
    {
        Pelnerix.Purchasing.PelnerixIapButton.PelnerixIapButtonStoreManager.Instance.Initialize(() =>
        {
            var isInitialized = Pelnerix.Purchasing.PelnerixIapButton.PelnerixIapButtonStoreManager.Instance.IsInitialized();
            Debug.Log("IAP Initialized : " + isInitialized);
        });
    }

    private static void ConnectGpg()
    {
        Gpg.SoftAuthenticate(() => { Debug.Log("[GOOGLE] Connected"); }, () => { Debug.LogWarning("[GOOGLE] Connection failed"); });
    }

    private static void ConnectGameCenter()
    {
    }

    private static void ConnectFacebook()
    {
        Fcb.Awake();
    }

    /// <summary>
    /// LoginGlobal receives the four outcomes: three load a scene, and OnNoNetwork asks the player
    /// what to do, with its retry button calling this method again.
    /// </summary>
    private void LoginPelnerix()
    {
        LoginGlobal loader = new LoginGlobal
        {
            GoToMain = GoToMain,
            GoToEggCreation = GoToEggCreation,
            GoToLogin = GoToLogin,
            OnNoNetwork = OnNoNetwork
        };
        loader.Start();
    }

    /// <summary>
    /// Wipes PlayerPrefs, both local saves and the in-memory user before the local loader starts,
    /// so it begins from an empty account.
    /// </summary>
    private void LoginDemo()
    {
        PlayerPrefs.DeleteAll();
        LocalSaveManager.DeleteAccountSave();
        LocalSaveManager.DeletePetSave();
        User.Instance.Reset();

        Debug.Log("[LOGIN] LoadLocal");
        var loader = new LoadLocal(GoToMain, GoToEggCreation);
        loader.Start();
    }

    /// <summary>
    /// Tutorial 0 decides the destination: once it is done, egg creation loads; otherwise the
    /// tutorial scene loads.
    /// </summary>
    private void GoToEggCreation()
    {
        string scene;
        if (User.Instance.IsTutorialDone(0))
            scene = "Scenes/EggCreation";
        else
            scene = "Scenes/Tutorial";
        StartCoroutine(LoadScene(scene));
    }

    private void GoToMain()
    {
        StartCoroutine(LoadScene("Scenes/main"));
    }

    private void GoToLogin()
    {
        StartCoroutine(LoadScene("Scenes/Login"));
    }

    /// <summary>
    /// The green YES button falls back to the local save, and the red default RETRY button attempts
    /// the online login again.
    /// </summary>
    private void OnNoNetwork()
    {
        var box = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
        box.Message.text = TranslationBase.Instance.GetTranslationFor("NoConnectionWarningMessage");
        box.AddButton(UiMessageBoxController.Color.Green, TranslationBase.Instance.GetTranslationFor("YES"), LoadLocal);
        box.SetDefaultButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("RETRY"), LoginPelnerix);
        box.ScrollIn();
    }

    private void LoadLocal()
    {
        var loader = new LoadLocal(GoToMain, GoToEggCreation);
        loader.Start();
    }

    /// <summary>
    /// Activation stays off until the exit sequence ends. While activation is disabled, Unity holds
    /// async progress at 0.9, so the loop breaks there. Before that, progress p maps to 0.5 + p/2
    /// on the bar, e.g. 0.4 becomes 0.7.
    /// </summary>
    private IEnumerator LoadScene(string scene)
    {
        var async = SceneManager.LoadSceneAsync(scene);
        async.allowSceneActivation = false;
        while (!async.isDone)
        {
            if (async.progress >= 0.9f) break;
            UiController.SetProgress((async.progress / 2) + 0.5f);
            yield return null;
        }
        UiController.SetProgress(0.9f);
        // Waits until the logo clip sits on its last frame before scrolling the background and
        // fading the UI.
        yield return new WaitUntil(() => UiController.Logo.GetCurrentFrame() == UiController.Logo.GetFramesCount());
        UiController.SetProgress(1.0f);
        BackgroundController.Scroll();
        CloudController.Scroll();
        UiController.FadeAlpha();
        yield return new WaitForSeconds(1f);
        // The screen fades in, and half a second later fades out; activation is allowed as the
        // fade-out starts.
        ScreenFader.Instance.FadeIn(0.5f, null, true);
        yield return new WaitForSeconds(0.5f);
        ScreenFader.Instance.FadeOut(0.5f, null, true);
        async.allowSceneActivation = true;
    }

    /// <summary>
    /// Handles a Game Center auth result: shows the player's id and alias on success, or a failure
    /// message otherwise.
    /// </summary>
    private void OnAuthFinished(ISN_Result res)
    {
        if (res.IsSucceeded)
        {
            IOSNativePopUpManager.showMessage("Player Authored ", "ID: " + GameCenterManager.Player.Id + "\nAlias: " + GameCenterManager.Player.Alias);
        }
        else
        {
            IOSNativePopUpManager.showMessage("Game Center ", "Player auth failed");
        }
    }
}
