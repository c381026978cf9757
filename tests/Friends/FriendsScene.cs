using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The engine's part for the friends, visit and versus tests: the main scene's parts and the
/// mini-game scene parts (through the mini-game tests' scene), the screen fader, the social menu
/// of the main scene, and the friends dialog prefab the game handler holds, with its tabs, panels
/// and row prefabs wired as the editor would.
/// </summary>
public abstract class FriendsScene : ArcadeScene
{
    protected FriendsScene()
    {
        Make<ScreenFader>();
        GameHandler.Instance.FriendsPrefab = FriendsPrefab();
    }

    /// <summary>
    /// The social menu of the main scene's menu bar.
    /// </summary>
    protected static MenuSocial MenuSocial()
    {
        var go = Inactive("MenuSocial");
        var menu = Wire(go.AddComponent<MenuSocial>());
        go.SetActive(true);
        return menu;
    }

    private static GameObject FriendsPrefab()
    {
        var root = Prefab("Friends", typeof(Canvas), typeof(FriendsDialog));
        var menu = root.AddComponent<FriendsMenu>();
        menu.BtnFriends = Tab(root, "Friends");
        menu.BtnWaiting = Tab(root, "Waiting");
        menu.BtnSearch = Tab(root, "Search");

        var friends = Wire(Panel(root, "PanelFriends").AddComponent<FriendsFriendsPanel>());
        friends.FriendPrefab = Row<FriendsFriendsFriend>();
        menu.PanelFriends = (RectTransform)friends.transform;

        var waiting = Wire(Panel(root, "PanelWaiting").AddComponent<FriendsWaitingPanel>());
        waiting.RequestPrefab = Row<FriendsWaitingFriend>();
        menu.PanelWaiting = (RectTransform)waiting.transform;

        var search = Wire(Panel(root, "PanelSearch").AddComponent<FriendsSearchPanel>());
        search.PelnerixFriendPrefab = Row<FriendsSearchFriend>();
        search.FacebookFriendPrefab = Row<FriendsSearchFacebookFriend>();
        search.DofusFriendPrefab = Row<FriendsSearchDofusFriend>();
        menu.PanelSearch = (RectTransform)search.transform;
        return root;
    }

    /// <summary>
    /// A tab button, its look kept by a selection button.
    /// </summary>
    protected static Button Tab(GameObject parent, string name)
    {
        return Child(parent, name, typeof(Image), typeof(Button), typeof(SelectionButton)).GetComponent<Button>();
    }

    /// <summary>
    /// A panel of the dialog, hidden until its tab opens it, with the group that selects its rows.
    /// </summary>
    protected static GameObject Panel(GameObject parent, string name)
    {
        var panel = Child(parent, name, typeof(SelectionButtonGroup));
        panel.SetActive(false);
        return panel;
    }

    /// <summary>
    /// A row prefab: a selectable button with the row's script, its controls wired.
    /// </summary>
    protected static T Row<T>() where T : Component
    {
        return Wire(Prefab(typeof(T).Name, typeof(Image), typeof(Button), typeof(SelectionButton)).AddComponent<T>());
    }

    protected static T[] Rows<T>(RectTransform list) where T : Component
    {
        return list.GetComponentsInChildren<T>().Where(r => r).ToArray();
    }

    /// <summary>
    /// Taps a row, which its group selects.
    /// </summary>
    protected static void Tap(Component row)
    {
        row.GetComponent<Button>().onClick.Invoke();
    }

    protected static T Open<T>() where T : Component
    {
        return Object.FindObjectsOfType<T>().Single();
    }

    protected static string T(string key, params string[] args)
    {
        return TranslationBase.Instance.GetTranslationFor(key, args);
    }

    /// <summary>
    /// Waits for a message box with this text, taps its first button and lets it go.
    /// </summary>
    protected static void Close(string text)
    {
        Xunit.Assert.True(Until(() => Object.FindObjectsOfType<UiMessageBoxController>().Any(b => b.Message.text == text)),
            "message \"" + text + "\", shown: " + string.Join(" | ", MessageBoxTexts()));
        var box = Object.FindObjectsOfType<UiMessageBoxController>().Last(b => b.Message.text == text);
        box.ButtonLayout.GetComponentsInChildren<Button>().First().onClick.Invoke();
        Xunit.Assert.True(Until(() => box == null));
    }

    /// <summary>
    /// Runs a call of the game API's facade to its answer: null on success, else the error code.
    /// </summary>
    protected static int? Run(ApiVoidBuilder call)
    {
        int? code = -1;
        call.OnSuccess(() => code = null).OnError(e => code = e.ErrorCode);
        call.Call();
        Xunit.Assert.True(Until(() => code != -1));
        return code;
    }

    /// <summary>
    /// Steps frames until done holds, giving the server's answers (worker threads) real time to
    /// come back.
    /// </summary>
    protected static bool Until(Func<bool> done)
    {
        for (int i = 0; i < 1000; i++)
        {
            if (done())
                return true;
            FrameDriver.Step();
            System.Threading.Thread.Sleep(2);
        }
        return done();
    }
}
