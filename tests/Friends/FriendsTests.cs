using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FriendsTests : FriendsScene
{
    /// <summary>
    /// Opens the friends dialog from the social menu, on the tab of this button.
    /// </summary>
    private static FriendsMenu OpenFriends(System.Func<FriendsMenu, Button> tab = null)
    {
        // Open finds the dialog with Single, so only one FriendsMenu may exist at this point.
        MenuSocial().BtnBook.onClick.Invoke();
        var menu = Open<FriendsMenu>();
        if (tab != null)
            tab(menu).onClick.Invoke();
        return menu;
    }

    private static void CloseFriends(FriendsMenu menu)
    {
        // Object.Destroy takes effect at the end of the frame. The step that follows makes sure
        // the old menu is gone before the next Open.
        Object.Destroy(menu.gameObject);
        FrameDriver.Step();
    }

    private static FriendsSearchFriend[] Search(FriendsSearchPanel panel, string name)
    {
        panel.SearchField.text = name;
        panel.SearchButton.onClick.Invoke();
        // The result of Until is not asserted, because tests that expect no rows rely on the empty
        // panel instead.
        Until(() => Rows<FriendsSearchFriend>(panel.FriendList).Length > 0 || panel.NoFriendPanel.activeSelf);
        return Rows<FriendsSearchFriend>(panel.FriendList);
    }

    [Fact]
    public void AFoundPlayerInvitedSeesTheRequestAndAcceptingMakesBothFriends()
    {
        using var server = new FriendsServer();
        var menu = OpenFriends(m => m.BtnSearch);
        var search = menu.PanelSearch.GetComponent<FriendsSearchPanel>();

        // The name is searched trimmed and in any case; the row shows the player and its pet.
        var found = Search(search, "  rIV ");
        var row = Assert.Single(found);
        Assert.Equal("Rival", row.NickName.text);
        Assert.True(Until(() => row.PetName.text == "Brutus"));
        // The invite button stays hidden until a tap selects the row.
        Assert.False(row.InviteButton.gameObject.activeSelf);
        Tap(row);
        Assert.True(row.InviteButton.gameObject.activeSelf);
        row.InviteButton.onClick.Invoke();
        Close(T("InvitationSent"));
        // Invited twice: the server's reason follows the refusal.
        row.InviteButton.onClick.Invoke();
        Close(T("InvitationErrorCause") + "ALREADY_INVITED");
        CloseFriends(menu);

        // The other player: the request counts on the badges and waits in its tab.
        server.PlayAs(server.Rival);
        var badge = Inactive("Badge").AddComponent<FriendsWaitingRedCount>();
        badge.Text = Child(badge.gameObject, "Count", typeof(Text)).GetComponent<Text>();
        badge.gameObject.SetActive(true);
        var refreshed = false;
        FriendsManager.Instance.Refresh(() => refreshed = true);
        Assert.True(Until(() => refreshed));
        FrameDriver.Run(31);
        Assert.Equal(1f, badge.Cg.alpha);
        Assert.Equal(1, badge.Count);

        menu = OpenFriends(m => m.BtnWaiting);
        var waiting = menu.PanelWaiting.GetComponent<FriendsWaitingPanel>();
        Assert.False(waiting.NoRequestPanel.activeSelf);
        var request = Assert.Single(Rows<FriendsWaitingFriend>(waiting.List));
        Assert.Equal("player", request.NickName.text);
        Assert.True(Until(() => request.PetName.text == "Mochi"));
        Tap(request);
        request.AcceptButton.onClick.Invoke();
        Close(T("FriendRequestAccepted"));
        // Once the request is accepted, the waiting tab shows its empty panel, the manager holds
        // no requests and the badge fades out.
        Assert.True(waiting.NoRequestPanel.activeSelf);
        Assert.Empty(FriendsManager.Instance.Requests());
        FrameDriver.Run(31);
        Assert.Equal(0f, badge.Cg.alpha);
        Assert.True(server.AreFriends(server.Me, server.Rival));

        // Each sees the other on its friends tab.
        menu.BtnFriends.onClick.Invoke();
        var friends = menu.PanelFriends.GetComponent<FriendsFriendsPanel>();
        Assert.True(Until(() => Rows<FriendsFriendsFriend>(friends.List).Any(f => f.PetName.text == "Mochi")));
        Assert.Equal("player", Assert.Single(Rows<FriendsFriendsFriend>(friends.List)).NickName.text);
        CloseFriends(menu);
        // Back as Me, the dialog opened without a tab shows the friends panel, where Rival now
        // appears.
        server.PlayAs(server.Me);
        menu = OpenFriends();
        friends = menu.PanelFriends.GetComponent<FriendsFriendsPanel>();
        Assert.True(Until(() => Rows<FriendsFriendsFriend>(friends.List).Any(f => f.PetName.text == "Brutus")));
        Assert.Equal("Rival", Assert.Single(Rows<FriendsFriendsFriend>(friends.List)).NickName.text);
        Assert.False(friends.NoFriendPanel.activeSelf);
    }

    [Fact]
    public void RefusingDeletingBlockingAndUnblockingChangeTheRelationOnBothSides()
    {
        using var server = new FriendsServer();
        // The request from Rival to Me is written straight into the server. The refresh loads it
        // into the manager before the dialog opens.
        lock (server.State)
            server.State.FriendRequests.Add(System.Tuple.Create(server.Rival.Uid, server.Me.Uid));
        var refreshed = false;
        FriendsManager.Instance.Refresh(() => refreshed = true);
        Assert.True(Until(() => refreshed));

        // A refused request leaves the list and the server, and makes no friends.
        var menu = OpenFriends(m => m.BtnWaiting);
        var waiting = menu.PanelWaiting.GetComponent<FriendsWaitingPanel>();
        var request = Assert.Single(Rows<FriendsWaitingFriend>(waiting.List));
        Tap(request);
        request.RefuseButton.onClick.Invoke();
        // A refused request leaves the list and the server, and makes no friends.
        Close(T("FriendRefused"));
        Assert.True(waiting.NoRequestPanel.activeSelf);
        Assert.Empty(FriendsManager.Instance.Requests());
        Assert.Empty(server.Of(s => s.FriendRequests));
        Assert.False(server.AreFriends(server.Me, server.Rival));

        // A deleted friend is gone for both; the list is then empty.
        lock (server.State)
            server.State.Friendships.Add(System.Tuple.Create(server.Rival.Uid, server.Me.Uid));
        // The friendship is added directly on the server. Opening the friends tab fetches it, so
        // the list should hold one row.
        menu.BtnFriends.onClick.Invoke();
        var friends = menu.PanelFriends.GetComponent<FriendsFriendsPanel>();
        Assert.True(Until(() => Rows<FriendsFriendsFriend>(friends.List).Length == 1));
        var friend = Rows<FriendsFriendsFriend>(friends.List)[0];
        // The delete button, like the invite button, stays hidden until the row is tapped.
        Assert.False(friend.DeleteButton.gameObject.activeSelf);
        Tap(friend);
        friend.DeleteButton.onClick.Invoke();
        Close(T("DeletedContact"));
        Assert.True(friends.NoFriendPanel.activeSelf);
        Assert.False(server.AreFriends(server.Me, server.Rival));
        CloseFriends(menu);

        // Blocked, the other player cannot invite; unblocked, it can again.
        Assert.Null(Run(DofusPetsApi.Instance.FriendBlock(server.Rival.Pelnerix)));
        // Blocks are stored as pairs whose second item is the blocked player's uid.
        Assert.Equal(new[] { server.Rival.Uid }, server.Of(s => s.Blocks).Select(b => b.Item2));
        server.PlayAs(server.Rival);
        menu = OpenFriends(m => m.BtnSearch);
        var search = menu.PanelSearch.GetComponent<FriendsSearchPanel>();
        // Playing as Rival, searching "play" finds "player". The invite is then refused with the
        // BLOCKED reason.
        var row = Assert.Single(Search(search, "play"));
        row.InviteButton.onClick.Invoke();
        Close(T("InvitationErrorCause") + "BLOCKED");
        CloseFriends(menu);

        server.PlayAs(server.Me);
        Assert.Null(Run(DofusPetsApi.Instance.FriendUnblock(server.Rival.Pelnerix)));
        // Unblocking a second time, with nothing left blocked, fails with code 602.
        Assert.Equal(602, Run(DofusPetsApi.Instance.FriendUnblock(server.Rival.Pelnerix)));
        Assert.Empty(server.Of(s => s.Blocks));
        server.PlayAs(server.Rival);
        menu = OpenFriends(m => m.BtnSearch);
        search = menu.PanelSearch.GetComponent<FriendsSearchPanel>();
        // Once unblocked, Rival's invite goes through and one request is stored on the server.
        Search(search, "play")[0].InviteButton.onClick.Invoke();
        Close(T("InvitationSent"));
        Assert.Single(server.Of(s => s.FriendRequests));
    }

    [Fact]
    public void FacebookFriendsAndSharingFindNobodyLoggedInWhileCompanionGameFriendsAreListed()
    {
        using var server = new FriendsServer();
        // Me and Rival are made friends directly on the server, which is what the companion-game
        // search lists below.
        lock (server.State)
            server.State.Friendships.Add(System.Tuple.Create(server.Me.Uid, server.Rival.Uid));
        Fcb.Awake();
        var search = OpenFriends(m => m.BtnSearch).PanelSearch.GetComponent<FriendsSearchPanel>();

        // Facebook: the login fails; once the player has read why, the empty list shows.
        search.FacebookButton.onClick.Invoke();
        // The empty panel stays hidden while the login error is shown. It appears only after that
        // message is closed.
        Assert.False(search.NoFriendPanel.activeSelf);
        Close(T("FacebookConnectError"));
        Assert.True(search.NoFriendPanel.activeSelf);
        Assert.Empty(Rows<FriendsSearchFacebookFriend>(search.FriendList));

        // The friends of the linked account of the account API: the other player.
        search.DofusButton.onClick.Invoke();
        Assert.True(Until(() => Rows<FriendsSearchDofusFriend>(search.FriendList).Any(r => r.PetName.text == "Brutus")));
        Assert.Equal("Rival", Rows<FriendsSearchDofusFriend>(search.FriendList).Single().NickName.text);
        Assert.False(search.NoFriendPanel.activeSelf);

        // A share that could not happen earns nothing.
        var share = Make<BtnFacebookShare>();
        share.GetComponent<Button>().onClick.Invoke();
        Assert.Equal(0, AchievementManager.Instance.GetAchievementList().Single(a => a.Id == 5039).Value);
    }

    [Fact]
    public void AnEmptyNameIsSentAndItsRefusalShownWithNoResult()
    {
        using var server = new FriendsServer();
        var search = OpenFriends(m => m.BtnSearch).PanelSearch.GetComponent<FriendsSearchPanel>();
        // A blank name is still sent to the server. The refusal shows "(400)" after the translated
        // error, and the empty panel appears.
        Assert.Empty(Search(search, "   "));
        Assert.True(search.NoFriendPanel.activeSelf);
        Close(T("SearchFriendError") + " (400)");

        // A name nobody has shows the empty panel, without a message.
        Assert.Empty(Search(search, "nobody"));
        Assert.True(search.NoFriendPanel.activeSelf);
        Assert.Empty(MessageBoxTexts());
    }
}
