/*
 * Switches scenes through a loading scene with screen fades, and defines the scene paths. Load and
 * Reconnect set LoadingScene, which blocks further transitions until the final fade-out clears it.
 * The sequence is: fade in, load Loading asynchronously, activate it, fade out, then load the
 * target in the background, fade in, activate it and fade out. Reconnect saves the account, turns
 * saving off, clears many managers, and lets a login flow pick Main or Login. Helpers gate the
 * beauty contest and confirm quitting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.Events;
using System;

public class SceneHandler {
    public const string Start = "Scenes/Start";
    public const string Login = "Scenes/Login";
    public const string Tutorial = "Scenes/Tutorial";
    public const string Main = "Scenes/main";
    public const string Loading = "Scenes/Loading/Loading";
    public const string EggCreation = "Scenes/EggCreation";
    public const string ChatTest = "Scenes/tests/chatTest";
    public const string SpinWheel = "Scenes/spinWheel";
    public const string News = "Scenes/News";
    public const string MiniGame = "Scenes/MiniGame";
    public const string Demo = "Scenes/Demo";
    public const string Evolution = "Scenes/EvolutionScene";

    public const string FriendVisit1 = "Scenes/FriendVisit1";
    public const string FriendVisit2 = "Scenes/FriendVisit2";
    public const string Garden = "Scenes/Garden";
    public const string BeautyContest = "Scenes/beautyContest";

    public const string Vallefen = "Scenes/Work/vallefen";

    /// <summary>
    /// True from the start of a transition until the last fade-out of LoadScene.
    /// </summary>
    public static bool LoadingScene = false;

    public static void Load(string scene) {
        if (LoadingScene) {
            return;
        }
        LoadingScene = true;
        
        PlayerPrefs.Save();
        GlobalInputManager.Instance.Clear();

        ScreenFader.Instance.FadeIn(0.5f, () => {
            MainThread.Instance.StartCoroutine(LoadLoading(LoadScene(scene)));
        }, true);
    }

    private static IEnumerator LoadLoading(IEnumerator nextStep) {
        AsyncOperation loadingAsync = SceneManager.LoadSceneAsync(Loading);
        // With activation held, Unity stops progress at 0.9 and isDone stays false, so the loop
        // ends at 0.9.
        loadingAsync.allowSceneActivation = false;
        while (!loadingAsync.isDone && loadingAsync.progress < 0.9f)
            yield return null;
        loadingAsync.allowSceneActivation = true;

        // The next step starts only once the loading screen is fully revealed.
        ScreenFader.Instance.FadeOut(0.5f, () => {
            MainThread.Instance.StartCoroutine(nextStep);
        }, true);
    }

    private static IEnumerator LoadScene(string scene) {
        AsyncOperation sceneAsync = SceneManager.LoadSceneAsync(scene);
        sceneAsync.allowSceneActivation = false;
        while (!sceneAsync.isDone && sceneAsync.progress < 0.9f)
            yield return null;

        // The target waits at 0.9 until the screen is dark, so the switch happens behind the fade.
        ScreenFader.Instance.FadeIn(0.5f, () => {
            sceneAsync.allowSceneActivation = true;
            ScreenFader.Instance.FadeOut(0.5f, () => {
                LoadingScene = false;
            }, true);
        }, true);
    }

    public static void Reconnect() {
        if (LoadingScene) {
            return;
        }
        LoadingScene = true;
        
        SaveManager.Instance.SaveAccount();
        // Saving is turned off after the account save and before the resets below.
        SaveManager.Instance.SaveEnabled = false;
        PlayerPrefs.Save();

        User.Instance.Reset();
        FriendsManager.Instance.Clear();
        VersusRequestManager.Instance.Clear();
        VersusResultManager.Instance.Clear();
        GiftRequestManager.Instance.Clear();
        NewsManager.Instance.Clear();
        GardenMissionManager.Instance.Clear();
        GlobalInputManager.Instance.Clear();


        ScreenFader.Instance.FadeIn(0.5f, () => {
            MainThread.Instance.StartCoroutine(LoadLoading(LoginGlobal()));
        }, true);
    }

    private static IEnumerator LoginGlobal() {
        string nextScene = null;

        // Every outcome except GoToMain leads to the Login scene, egg creation included.
        var login = new LoginGlobal {
            GoToMain = () => {
                nextScene = SceneHandler.Main;
            },
            GoToEggCreation = () => {
                nextScene = SceneHandler.Login;
            },
            GoToLogin = () => {
                nextScene = SceneHandler.Login;
            },
            OnNoNetwork = () => {
                nextScene = SceneHandler.Login;
            }
        };
        login.Start();
        // Waits until one callback has chosen a scene, then runs LoadScene inside this coroutine.
        yield return new WaitWhile(() => nextScene == null);

        yield return LoadScene(nextScene);
    }

    public static void LoadBeautyContest() {
        // The contest needs at least one pet of CHILD age in the collection. Otherwise a message
        // is shown and no transition starts.
        if (!User.Instance.HasOnePetWithAgeInCollection(AgeType.CHILD)) {
            UiMessageBoxController messageBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
            messageBox.Message.text = TranslationBase.Instance.GetTranslationFor("FINISH_BABY_TO_UNLOCK_BEAUTY_CONTEST");
            messageBox.SetDefaultButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("OK"));
            messageBox.ScrollIn();
            return;
        }
        
        Load(BeautyContest);
    }

    public static readonly Action ApplicationQuitAction = () => {
        UiMessageBoxController messageBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
        messageBox.Message.text = TranslationBase.Instance.GetTranslationFor("QUESTION_QUIT_APP");
        messageBox.AddButton(UiMessageBoxController.Color.Green, TranslationBase.Instance.GetTranslationFor("YES"), new UnityAction(Application.Quit));
        // Choosing no hands this same action back to GlobalInputManager.OnBack.
        messageBox.SetDefaultButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("NO"), new UnityAction(() => {
            GlobalInputManager.Instance.OnBack(ApplicationQuitAction);
        }));
        messageBox.ScrollIn();
    };
}
