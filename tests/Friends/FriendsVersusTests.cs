using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.game.miniGames.WhacAMole;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class FriendsVersusTests : FriendsScene
{
    /// <summary>
    /// Game id that the sent request must carry; the seeded requests in the refusal test use it
    /// too.
    /// </summary>
    private const int WhacAMoleId = 6;

    public FriendsVersusTests()
    {
        // Installed on every new test instance, before any test taps the social menu's versus
        // button.
        GameHandler.Instance.VersusPrefab = VersusPrefab();
    }

    /// <summary>
    /// The versus dialog: three tabs; the create panel with its game list and friend list, the
    /// waiting panel and the results panel with its gain panel, and their row prefabs.
    /// </summary>
    private static GameObject VersusPrefab()
    {
        var root = Prefab("Versus", typeof(Canvas), typeof(VersusDialog));
        // The menu controller only holds references: three tab buttons and the three panels they
        // switch between.
        var menu = root.AddComponent<VersusMenuController>();
        menu.BtnCreate = Tab(root, "Create");
        menu.BtnWaiting = Tab(root, "Waiting");
        menu.BtnResults = Tab(root, "Results");

        var create = Panel(root, "PanelCreate");
        var games = Wire(Child(create, "Games", typeof(SelectionButtonGroup)).AddComponent<VersusCreateGamePanel>());
        games.GameButtonPrefab = Row<VersusCreateGameButton>();
        var friends = Wire(Child(create, "Friends", typeof(SelectionButtonGroup)).AddComponent<VersusCreateFriendPanel>());
        friends.FriendPrefab = Row<VersusCreateFriend>();
        // The create panel gets both lists so that a game and a friend can be chosen together.
        var createPanel = create.AddComponent<VersusCreatePanel>();
        createPanel.GamePanel = games;
        createPanel.FriendPanel = friends;
        menu.PanelCreate = (RectTransform)create.transform;

        var waiting = Wire(Panel(root, "PanelWaiting").AddComponent<VersusWaitingPanel>());
        waiting.RequestPrefab = Row<VersusWaitingFriend>();
        menu.PanelWaiting = (RectTransform)waiting.transform;

        var results = Panel(root, "PanelResults");
        var gain = Wire(Child(results, "Gain").AddComponent<VersusResultGainPanel>());
        // A single domination element, which the winner's claim later expects to be active.
        gain.DominationElements = new[] { Child(gain.gameObject, "Domination") };
        var resultPanel = Wire(results.AddComponent<VersusResultPanel>());
        resultPanel.ResultPrefab = Row<VersusResultFriend>();
        resultPanel.ResultGainPanel = gain;
        menu.PanelResults = (RectTransform)results.transform;
        return root;
    }

    private static VersusMenuController OpenVersus()
    {
        MenuSocial().BtnVersus.onClick.Invoke();
        return Open<VersusMenuController>();
    }

    private static T Panel<T>(VersusMenuController menu) where T : Component
    {
        // Unity's GetComponentInChildren skips inactive objects, so a panel is only found once its
        // tab has shown it; Claim taps the results tab first for that reason.
        return menu.GetComponentInChildren<T>();
    }

    /// <summary>
    /// The Whack-a-mole scene the versus loads, once loaded, with the parts of its end dialog prefab.
    /// </summary>
    private static void WhacAMoleScene()
    {
        // The prefab parts can only be filled once the game scene is active and no scene load is
        // still running.
        Assert.True(Until(() => SceneManager.GetActiveScene().name == "Scenes/MiniGames/WhacAMole" && !SceneHandler.LoadingScene));
        WamScene(GameHandler.Instance.MiniGameLevel);

        // The end dialog prefab's canvas, money panel, fading groups and pet.
        var end = ((GameObject)Resources.Load("Prefabs/MiniGameEndDialog")).GetComponent<MiniGameEndDialogController>();
        end.ChildCanvas = Child(end.gameObject, "Canvas", typeof(Canvas)).GetComponent<Canvas>();
        end.UiMoneyController = Wire(Child(end.gameObject, "Money", typeof(CanvasGroup)).AddComponent<UiMoneyController>());
        // Reflection gives every public CanvasGroup field of the end dialog its own child, named
        // after the field, so a new field of that type is covered without editing this code.
        foreach (var field in typeof(MiniGameEndDialogController).GetFields().Where(f => f.FieldType == typeof(CanvasGroup)))
            field.SetValue(end, Child(end.gameObject, field.Name, typeof(CanvasGroup)).GetComponent<CanvasGroup>());
        end.PetAnim = Child(end.gameObject, "Pet").AddComponent<PetAnimationHandler>();
    }

    /// <summary>
    /// Plays the game to its end dialog, tapping (with whack) every mole but the bombs as it goes
    /// back in (a shield again while it is out), then goes back from it to the main scene (whose
    /// pet gestures are rebuilt). The score the game gave.
    /// </summary>
    private static long Play(bool whack)
    {
        TapToStart();
        MiniGameEndDialogController dialog = null;
        var tapped = new HashSet<Mole>();
        // The loop is capped at 3000 frames and stops as soon as an end dialog exists; if the cap
        // is reached, the NotNull assertion fails.
        for (int i = 0; i < 3000 && dialog == null; i++)
        {
            // With whack false no mole is ever chosen, which is why the friend's run in the first
            // test scores 0.
            var mole = whack ? Object.FindObjectsOfType<Mole>().FirstOrDefault(m => m.Hittalbe() && m.Type != MoleType.Bomb
                && (m.State == MoleState.Hidding || tapped.Contains(m))) : null;
            if (mole != null)
            {
                tapped.Add(mole);
                // The tap aims at the mole's parent, converted from world to screen coordinates by
                // the main camera.
                Input.mousePosition = Camera.main.WorldToScreenPoint(mole.transform.parent.position);
                Input.SetMouseButton(0, true);
            }
            // The button is held for one frame step and then released, so each chosen mole gets a
            // single tap.
            FrameDriver.Step();
            Input.SetMouseButton(0, false);
            dialog = Object.FindObjectOfType<MiniGameEndDialogController>();
        }
        Assert.NotNull(dialog);
        // The score is read while the dialog still exists, before its close button is pressed.
        var score = dialog.Score;
        FrameDriver.Run(5);
        dialog.CloseButton.onClick.Invoke();
        Assert.True(Until(() => SceneManager.GetActiveScene().name == SceneHandler.Main && !SceneHandler.LoadingScene));
        Make<PetGestures>();
        return score;
    }

    private static void Refresh()
    {
        // Both managers refresh at the same time; the counter reaches 2 only after both callbacks
        // have run, in either order.
        int refreshed = 0;
        VersusRequestManager.Instance.Refresh(() => refreshed++);
        VersusResultManager.Instance.Refresh(() => refreshed++);
        Assert.True(Until(() => refreshed == 2));
    }

    private static List<int> Events(FriendsServer server, FriendsServer.Player player)
    {
        // Keeps only the events whose account matches the player's Pelnerix and returns their
        // event ids in server order.
        return server.Of(s => s.Events).Where(e => (long)e["account"] == player.Pelnerix).Select(e => (int)e["eventId"]).ToList();
    }

    /// <summary>
    /// Claims the only result of the results tab: the gain panel it shows.
    /// </summary>
    private static VersusResultGainPanel Claim(VersusMenuController menu, bool win)
    {
        menu.BtnResults.onClick.Invoke();
        var panel = Panel<VersusResultPanel>(menu);
        var row = Assert.Single(Rows<VersusResultFriend>(panel.List));
        // The row colour tells a win from a loss: (192,192,1) for a win, (252,27,27) for a loss.
        Assert.Equal(win ? new Color32(192, 192, 1, 255) : new Color32(252, 27, 27, 255), (Color32)row.Color.color);
        Tap(row);
        row.ResultButton.onClick.Invoke();
        // An active gain panel with a filled loser name is the sign that the claim has come back.
        Assert.True(Until(() => panel.ResultGainPanel.gameObject.activeSelf && panel.ResultGainPanel.LoserNickname.text != ""));
        // Claiming removes the result from the local manager.
        Assert.Empty(VersusResultManager.Instance.Results());
        return panel.ResultGainPanel;
    }

    [Fact]
    public void AChallengeWaitsForTheFriendWhoseGameRecordsTheResultWonAndLostOnBothSides()
    {
        using var server = new FriendsServer();
        // Direct writes to the server state are made under its lock.
        lock (server.State)
            server.State.Friendships.Add(System.Tuple.Create(server.Me.Uid, server.Rival.Uid));

        // The player picks Whack-a-mole and the friend, and plays.
        var menu = OpenVersus();
        var friends = Panel<VersusCreateFriendPanel>(menu);
        Assert.True(Until(() => Rows<VersusCreateFriend>(friends.List).Any(r => r.PetName.text == "Brutus")));
        var game = Rows<VersusCreateGameButton>(Panel<VersusCreateGamePanel>(menu).List)
            .Single(b => b.Name.text == "Whack-a-mole");
        Tap(game);
        var friend = Rows<VersusCreateFriend>(friends.List).Single();
        Assert.Equal("Rival", friend.NickName.text);
        // "-" is the domination score shown while no versus between the two accounts exists yet.
        Assert.Equal("-", friend.DominationScore.text);
        Tap(friend);
        friend.CreateVersusButton.onClick.Invoke();
        WhacAMoleScene();
        var myScore = Play(true);
        Assert.True(myScore > 0);
        // The request reaches the server only after the game ends, so the test waits for it; the
        // request records the player's score and the game id.
        Assert.True(Until(() => server.Of(s => s.VersusRequests).Count == 1));
        var sent = server.Of(s => s.VersusRequests).Single();
        Assert.Equal(server.Rival.Uid, (string)sent["accountTo"]);
        Assert.Equal(WhacAMoleId, (int)sent["gameId"]);
        Assert.Equal(myScore, (long)sent["score"]);
        Assert.True(Until(() => Events(server, server.Me).Contains((int)Event.VersusStart)));

        // The friend finds it waiting, accepts it and plays worse.
        server.PlayAs(server.Rival);
        Refresh();
        // The badge is built inactive so that its Text is assigned before it starts; one frame
        // later it counts the single pending request.
        var badge = Inactive("Badge").AddComponent<VersusRedCount>();
        badge.Text = Child(badge.gameObject, "Count", typeof(Text)).GetComponent<Text>();
        badge.gameObject.SetActive(true);
        FrameDriver.Step();
        Assert.Equal(1, badge.Count);
        menu = OpenVersus();
        menu.BtnWaiting.onClick.Invoke();
        var request = Assert.Single(Rows<VersusWaitingFriend>(Panel<VersusWaitingPanel>(menu).List));
        Assert.Equal(myScore.ToString(), request.Score.text);
        // Nickname and pet name arrive later than the score, hence the wait.
        Assert.True(Until(() => request.NickName.text == "player" && request.PetName.text == "Mochi"));
        Tap(request);
        request.AcceptButton.onClick.Invoke();
        WhacAMoleScene();
        Assert.Equal(0, Play(false));
        // The accepted game leaves one result per side and removes the request, both on the server
        // and in the local manager.
        Assert.True(Until(() => server.Of(s => s.VersusResults).Count == 2));
        Assert.Empty(server.Of(s => s.VersusRequests));
        Assert.Empty(VersusRequestManager.Instance.Requests());
        Assert.True(Until(() => Events(server, server.Rival).Contains((int)Event.VersusResult)));
        Assert.Contains((int)Event.VersusAccepted, Events(server, server.Rival));

        // Each claims the result: the friend lost (25 kamas), the player won (100 kamas).
        Refresh();
        // 31 frames pass before the badge is read again; it still shows 1.
        FrameDriver.Run(31);
        Assert.Equal(1, badge.Count);
        // Gold is zeroed so that afterwards it equals exactly the gain of the loss claim.
        User.Instance.Gold = 0;
        menu = OpenVersus();
        var gain = Claim(menu, false);
        Assert.True(Until(() => gain.WinnerNickname.text == "player"));
        Assert.Equal(myScore.ToString(), gain.WinnerScore.text);
        Assert.Equal("Rival", gain.LoserNickname.text);
        Assert.Equal("0", gain.LoserScore.text);
        Assert.Equal(VersusResultGainPanel.GoldLose, User.Instance.Gold);
        // The old menu is destroyed and a frame stepped, so the next OpenVersus builds a fresh one
        // for the player.
        Object.Destroy(menu.gameObject);
        FrameDriver.Step();

        server.PlayAs(server.Me);
        Refresh();
        User.Instance.Gold = 0;
        menu = OpenVersus();
        gain = Claim(menu, true);
        Assert.True(Until(() => gain.WinnerNickname.text == "player"));
        Assert.Equal(VersusResultGainPanel.GoldWin, User.Instance.Gold);
        Assert.True(gain.DominationElements[0].activeSelf);
        // Once both sides have claimed, no result is left on the server.
        Assert.Empty(server.Of(s => s.VersusResults));

        // A tap closes the gains: no result is left.
        Input.SetMouseButton(0, true);
        FrameDriver.Step();
        Input.SetMouseButton(0, false);
        Assert.False(gain.gameObject.activeSelf);
        Assert.True(Panel<VersusResultPanel>(menu).NoResultPanel.activeSelf);
    }

    [Fact]
    public void ARefusedChallengeIsDroppedWithItsEventAndATiredPetCannotPlay()
    {
        using var server = new FriendsServer();
        lock (server.State)
        {
            server.State.Friendships.Add(System.Tuple.Create(server.Me.Uid, server.Rival.Uid));
            // Two requests from the friend, with scores 30 and 40, so one can be refused and the
            // other used for the tiredness check.
            foreach (var score in new[] { 30, 40 })
                server.State.VersusRequests.Add(new JObject
                {
                    ["uid"] = ServerStandIn.State.NewUid(), ["accountFrom"] = server.Rival.Uid, ["accountTo"] = server.Me.Uid,
                    ["gameId"] = WhacAMoleId, ["score"] = score, ["gold"] = 0
                });
        }
        // The requests are written straight into the server state, so the managers must reload
        // before the waiting tab can list them.
        Refresh();
        var menu = OpenVersus();
        menu.BtnWaiting.onClick.Invoke();
        var rows = Rows<VersusWaitingFriend>(Panel<VersusWaitingPanel>(menu).List);
        Assert.Equal(2, rows.Length);

        // Refused: gone here and on the server, and the refusal is sent.
        Tap(rows[0]);
        rows[0].RefuseButton.onClick.Invoke();
        // The comparison with null holds once Unity has destroyed the refused row.
        Assert.True(Until(() => rows[0] == null));
        // One request remains, both locally and on the server, and the refusal is logged under the
        // player's account.
        Assert.Single(VersusRequestManager.Instance.Requests());
        Assert.Single(server.Of(s => s.VersusRequests));
        Assert.True(Until(() => Events(server, server.Me).Contains((int)Event.VersusRefused)));

        // Below half its energy the pet may neither accept nor challenge; nothing is sent.
        GameHandler.Instance.PetDataController.Energy = 4.9f;
        Tap(rows[1]);
        rows[1].AcceptButton.onClick.Invoke();
        // Accepting shows the tired message, whose popup Close dismisses.
        Close(T("TOO_TIRED_TO_PLAY", GameHandler.Instance.PetDataController.Name));
        menu.BtnCreate.onClick.Invoke();
        var friends = Panel<VersusCreateFriendPanel>(menu);
        Assert.True(Until(() => Rows<VersusCreateFriend>(friends.List).Any(r => r.PetName.text == "Brutus")));
        Tap(Rows<VersusCreateGameButton>(Panel<VersusCreateGamePanel>(menu).List).First());
        var friend = Rows<VersusCreateFriend>(friends.List).Single();
        Tap(friend);
        friend.CreateVersusButton.onClick.Invoke();
        Close(T("TOO_TIRED_TO_PLAY", GameHandler.Instance.PetDataController.Name));
        // No versus info is set, no scene starts loading and the server still holds only the one
        // remaining request.
        Assert.Null(GameHandler.Instance.MiniGameVersusInfo);
        Assert.False(SceneHandler.LoadingScene);
        Assert.Single(server.Of(s => s.VersusRequests));
    }
}
