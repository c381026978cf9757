using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class FriendsVisitTests : FriendsScene
{
    /// <summary>
    /// The friends visit scene, reached from the social menu: its two tabs (friends, likes ladder)
    /// with their row prefabs, the random visit button and the player's own card.
    /// </summary>
    private static VisitMenuController OpenVisits()
    {
        MenuSocial().BtnVisit.onClick.Invoke();
        Assert.True(Until(() => SceneManager.GetActiveScene().name == SceneHandler.FriendVisit1 && !SceneHandler.LoadingScene));

        var root = Inactive("FriendVisit1");
        var menu = root.AddComponent<VisitMenuController>();
        menu.BtnFriends = Tab(root, "Friends");
        menu.BtnLadder = Tab(root, "Ladder");
        menu.BtnTinder = Child(root, "Random", typeof(Image), typeof(Button)).GetComponent<Button>();
        var myPet = Wire(Child(root, "MyPet", typeof(Image), typeof(Button), typeof(SelectionButton)).AddComponent<VisitFriendPet>());

        var friends = Wire(Panel(root, "PanelFriends").AddComponent<VisitFriendPanel>());
        friends.FriendPrefab = Row<VisitFriendFriend>();
        friends.MyPet = myPet;
        menu.PanelFriends = (RectTransform)friends.transform;

        var ladder = Wire(Panel(root, "PanelLadder").AddComponent<VisitFriendLadderPanel>());
        ladder.FriendPrefab = Row<VisitFriendLadder>();
        ladder.MyPet = myPet;
        menu.PanelLadder = (RectTransform)ladder.transform;
        root.SetActive(true);
        return menu;
    }

    /// <summary>
    /// The main scene's overlay of the player's pet, which shows a heart for each like received
    /// since the pet was last saved: its evolution gauge prefab and heart prefab.
    /// </summary>
    private static InGameUIController Overlay()
    {
        var gauge = Prefab("Gauge");
        Child(gauge, "pb_evolution", typeof(Slider));
        Resources.Register("Prefabs/EvolutionGauges/btn_evolutionGaugeBg_" + GameHandler.Instance.PetDataController.PetType.AnimName, gauge);
        var go = Inactive("InGameUI");
        var overlay = Wire(go.AddComponent<InGameUIController>());
        overlay.ImageConnected.AddComponent<Image>();
        overlay.FriendVisitHeartPrefab = Prefab("Heart", typeof(Image), typeof(Button)).AddComponent<FriendVisitHeart>();
        go.SetActive(true);
        return overlay;
    }

    /// <summary>
    /// The visit scene: its handler with the visited pet's animation, texts and buttons, the area
    /// over the pet and the pest prefab.
    /// </summary>
    private static FriendVisitSceneHandler VisitScene()
    {
        PetClipsWithBones();
        var root = Inactive("FriendVisit2");
        var visit = root.AddComponent<FriendVisitSceneHandler>();
        visit.PetAnimationHandler = Child(root, "Pet").AddComponent<PetAnimationHandler>();
        visit.CreepPrefab = Prefab("Creep", typeof(Image), typeof(Button)).GetComponent<Button>();
        Wire(visit).gameObject.SetActive(true);
        return visit;
    }

    private static int? Like(string pet)
    {
        return Run(DofusPetsApi.Instance.VisitLike(pet));
    }

    [Fact]
    public void AFriendsPetIsVisitedAndLikedOnceADayAndItsOwnerSeesTheHeart()
    {
        using var server = new FriendsServer();
        lock (server.State)
            server.State.Friendships.Add(System.Tuple.Create(server.Me.Uid, server.Rival.Uid));
        var saved = server.PetOf(server.Rival);
        User.Instance.Creeps = 3;
        User.Instance.CreepsDate = System.DateTime.Today.AddDays(-1);
        var menu = OpenVisits();
        var panel = menu.PanelFriends.GetComponent<VisitFriendPanel>();

        // The friend's row and the player's own, each with its pet and likes.
        Assert.True(Until(() => Rows<VisitFriendFriend>(panel.List).Count(r => r.Drarovio != null) == 2));
        var rival = Rows<VisitFriendFriend>(panel.List).Single(r => r.Friend.Account == server.Rival.Uid);
        Assert.Equal("Rival", rival.NickName.text);
        Assert.Equal("Brutus", rival.PetName.text);
        Assert.Equal("0", rival.LikesTxt.text);
        Assert.Equal("Mochi", panel.MyPet.PetName.text);
        var own = Rows<VisitFriendFriend>(panel.List).Single(r => r.Friend.Account == server.Me.Uid);
        Tap(own);
        Assert.False(own.VisitButton.gameObject.activeSelf);

        // Visiting takes the friend's pet to the visit scene.
        Tap(rival);
        Assert.True(rival.VisitButton.gameObject.activeSelf);
        rival.VisitButton.onClick.Invoke();
        Assert.True(Until(() => SceneManager.GetActiveScene().name == SceneHandler.FriendVisit2 && !SceneHandler.LoadingScene));
        Assert.Equal(new[] { server.Rival.Pet }, GameHandler.Instance.FriendVisit.PetUids);
        Assert.Equal(rival.Creeps, GameHandler.Instance.FriendVisit.Creeps);

        // There, a like counts once a day, and never on one's own pet.
        var visit = VisitScene();
        Assert.True(Until(() => visit.LikesTxt.text == "0" && visit.PetName.text == "Brutus"));
        visit.BtnLike.onClick.Invoke();
        Assert.True(Until(() => visit.LikesTxt.text == "1"));
        visit.BtnLike.onClick.Invoke();
        Close(T("ActionError") + " (409)");
        Assert.Equal(409, Like(server.Me.Pet));
        Assert.Single(server.Of(s => s.Likes));

        // Two of the pests tapped count into the day's (yesterday's count gone), saved.
        var creeps = visit.CreepArea.GetComponentsInChildren<Button>();
        Assert.Equal(rival.Creeps, creeps.Length);
        creeps[0].onClick.Invoke();
        creeps[1].onClick.Invoke();
        Assert.Equal(2, User.Instance.Creeps);
        Assert.Equal(2, LocalSaveManager.LoadAccount().Visit.Creeps);
        visit.BtnBack.onClick.Invoke();
        Assert.True(Until(() => SceneManager.GetActiveScene().name == SceneHandler.Main && !SceneHandler.LoadingScene));

        // Its owner, back on its pet as saved before, gets one heart, which pops at a tap.
        server.PlayAs(server.Rival);
        GameHandler.Instance.SetPetData(saved);
        var overlay = Overlay();
        Assert.True(Until(() => overlay.GetComponentsInChildren<FriendVisitHeart>().Length == 1));
        FrameDriver.Run(30);
        var heart = Assert.Single(overlay.GetComponentsInChildren<FriendVisitHeart>());
        heart.GetComponent<Button>().onClick.Invoke();
        FrameDriver.Run(30);
        Assert.Empty(overlay.GetComponentsInChildren<FriendVisitHeart>());
    }

    [Fact]
    public void YesterdaysTenPestsCountAsNoneWhenTheAccountLoadsOnANewDay()
    {
        using var server = new FriendsServer();
        lock (server.State)
            server.State.Friendships.Add(System.Tuple.Create(server.Me.Uid, server.Rival.Uid));
        // Yesterday's ten pests, saved on the device; today the account loads after the sign-in.
        User.Instance.Creeps = 10;
        User.Instance.CreepsDate = System.DateTime.Today.AddDays(-1);
        SaveManager.Instance.SaveAccount();
        var loaded = false;
        new LoadNetwork { GoToMain = () => loaded = true }.Start();
        Assert.True(Until(() => loaded));

        var badge = Inactive("Badge").AddComponent<UiVisitFriendRedCount>();
        badge.Text = Child(badge.gameObject, "Count", typeof(Text)).GetComponent<Text>();
        badge.gameObject.SetActive(true);
        FrameDriver.Step();
        Assert.Equal((1f, "10"), (badge.Cg.alpha, badge.Text.text));
        var panel = OpenVisits().PanelFriends.GetComponent<VisitFriendPanel>();
        Assert.True(Until(() => Rows<VisitFriendFriend>(panel.List).Count(r => r.Drarovio != null) == 2));
        Assert.InRange(Rows<VisitFriendFriend>(panel.List).Single(r => r.Friend.Account == server.Rival.Uid).Creeps, 2, 4);
    }

    [Fact]
    public void TheLadderRanksPetsByLikesThenAgeAndARandomVisitLeavesOutTheOwnPet()
    {
        using var server = new FriendsServer();
        var third = server.Add("Third");
        third.Pet = server.AddPet(third.Uid, "Kiki", 0, 0, 5);
        var fourth = server.Add("Fourth");
        fourth.Pet = server.AddPet(fourth.Uid, "Zaza", 3, 5, 9);
        // Kiki two likes; Brutus and Zaza one each (Zaza the elder); Mochi none.
        Like(server.Rival.Pet);
        Like(third.Pet);
        server.PlayAs(server.Rival);
        Like(third.Pet);
        Like(fourth.Pet);
        server.PlayAs(server.Me);

        var menu = OpenVisits();
        menu.BtnLadder.onClick.Invoke();
        var ladder = menu.PanelLadder.GetComponent<VisitFriendLadderPanel>();
        Assert.True(Until(() => Rows<VisitFriendLadder>(ladder.List).Count(r => r.NickName.text != "") == 4));
        var rows = Rows<VisitFriendLadder>(ladder.List);
        Assert.Equal(new[] { "Kiki", "Zaza", "Brutus", "Mochi" }, rows.Select(r => r.PetName.text));
        Assert.Equal(new[] { "2", "1", "1", "0" }, rows.Select(r => r.LikesTxt.text));
        Assert.Equal(new[] { "#1", "#2", "#3", "#4" }, rows.Select(r => r.RankTxt.text));
        Assert.Equal(new[] { "Third", "Fourth", "Rival", "player" }, rows.Select(r => r.NickName.text));
        Assert.Equal("#4", ladder.MyPet.RankTxt.text);

        // A random visit goes to the others' pets.
        menu.BtnTinder.onClick.Invoke();
        Assert.True(Until(() => SceneManager.GetActiveScene().name == SceneHandler.FriendVisit2 && !SceneHandler.LoadingScene));
        Assert.Equal(new[] { server.Rival.Pet, third.Pet, fourth.Pet }.OrderBy(p => p), GameHandler.Instance.FriendVisit.PetUids.OrderBy(p => p));
        Assert.Equal(0, GameHandler.Instance.FriendVisit.Creeps);
    }
}
