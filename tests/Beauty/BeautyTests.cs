/*
 * Runs the beauty contest and news screens end to end against the in-process servers that
 * BeautyScene starts. Each test calls Online, builds the player's saved pet with Player and seeds
 * candidates, votes or news directly into the server State under its lock. It then opens the scene
 * and polls with WaitFor while frames advance. Assertions read both the UI fields and the server
 * State, so each check covers what the client sent as well as what it shows. Online has to come
 * before Player and Candidate, and the data has to be seeded before OpenContest reads it.
 */
using System;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Each test gets an empty save folder from the BeautyScene constructor, and its Dispose answers
/// pending saves before the servers stop.
/// </summary>
public class BeautyTests : BeautyScene
{
    [Fact]
    public void APetPastBabyEntersTheCurrentSeasonInThePoseTakenOnCamera()
    {
        var server = Online();
        var pet = Player(server);
        Make<ScreenFader>();
        var best = Make<BeautyContestBestDialog>();

        // Only a baby in the collection: the contest stays closed.
        User.Instance.UnlockEvolution(pet.DrarovioTypeId, (int)AgeType.BABY, 0);
        best.GoToBeautyContest();
        Assert.Contains(TranslationBase.Instance.GetTranslationFor("FINISH_BABY_TO_UNLOCK_BEAUTY_CONTEST"), MessageBoxTexts());
        // Sixty frames give a wrongly started scene change time to show, so the negative check
        // that follows means something.
        FrameDriver.Run(60);
        Assert.NotEqual(SceneHandler.BeautyContest, SceneManager.GetActiveScene().name);

        // Player made the pet a Normal child, so unlocking that exact age and evolution type is
        // what opens the contest.
        User.Instance.UnlockEvolution(pet.DrarovioTypeId, pet.Age, pet.EvolutionTypeId);
        best.GoToBeautyContest();
        // Waiting for the loading flag to clear as well keeps OpenContest from building over a
        // scene that is still loading.
        Assert.True(WaitFor(() => SceneManager.GetActiveScene().name == SceneHandler.BeautyContest && !SceneHandler.LoadingScene));

        OpenContest();
        var home = Dialog.HomePageRoot;
        Assert.True(WaitFor(() => home.gameObject.activeSelf));
        Assert.True(home.RegisterButton.interactable);

        // Without a picture, registering opens the camera on the player's pet.
        home.RegisterButton.onClick.Invoke();
        Assert.True(Camera.gameObject.activeInHierarchy);
        Assert.False(home.gameObject.activeInHierarchy);
        // One frame lets the camera view take in the pet before its name and droppings are read;
        // the single Poo matches the one dropping position Player added.
        FrameDriver.Step();
        Assert.Equal("Pet", Camera.PetView.PlayerPetname.text);
        Assert.Single(Camera.PetView.PooDisplayer.GetComponentsInChildren<Poo>());
        // Smiley index 2 picks the pose that the registered candidate carries as animationIndex 2.
        Smileys[2].Button.onClick.Invoke();
        Camera.TakePicture();
        Assert.True(WaitFor(() => home.TempPetCandidate != null));
        // Going back leaves camera mode and returns to the home page, which now holds the picture.
        GlobalInputManager.Instance.PlayBack();
        Assert.True(home.gameObject.activeInHierarchy);

        // With TempPetCandidate set, the same button now sends the registration instead of opening
        // the camera.
        home.RegisterButton.onClick.Invoke();
        Assert.True(WaitFor(() => !home.RegisterButton.interactable));
        JObject candidate;
        // The server State is read under the same lock the helpers take when they write it.
        lock (StateOf(server))
            candidate = StateOf(server).Candidates.Single();
        Assert.Equal(server.Player, (string)candidate["account"]);
        Assert.Equal(CurrentSeason(), (string)candidate["season"]);
        Assert.Equal("Pet", (string)candidate["pet"]["creation"]["name"]);
        Assert.Equal(2, (int)candidate["pet"]["animationIndex"]);
        Assert.Equal(CurrentSeason(), User.Instance.BeautyContestSeason);
        Assert.False(home.CameraButton.interactable);
        Assert.Contains(TranslationBase.Instance.GetTranslationFor("BeautyContestWelcome", "Pet"), MessageBoxTexts());
    }

    [Fact]
    public void VotesAreRecordedAndSpentThenRefilledWithKamasOrGemsButNotWithAnAd()
    {
        var server = Online();
        Player(server);
        foreach (var name in new[] { "Alice", "Bob", "Carl" })
            Candidate(server, name, 1000);
        // One vote started today means opening the page must not refill, which the check after the
        // pair loads confirms.
        User.Instance.BeautyContestVoteCount = 1;
        User.Instance.BeautyContestVoteStartDate = DateTime.Today;
        // 1000 gold pays for exactly one kamas refill, and 5 gems pay for exactly one gems refill,
        // so each refill empties its currency.
        User.Instance.Gold = 1000;
        User.Instance.Gems = 5;
        OpenContest();
        Assert.True(WaitFor(() => Dialog.HomePageRoot.gameObject.activeSelf));
        // The requests sent on opening are answered before the vote page asks for a pair.
        Settle();

        Dialog.GoToVotePage();
        var page = Dialog.VotePageRoot;
        Assert.True(WaitFor(() => page.BeautyContextPetViewRight.BeautyContestPet != null));
        var left = page.BeautyContextPetViewLeft.BeautyContestPet.Creation.Name;
        Assert.NotEqual(left, page.BeautyContextPetViewRight.BeautyContestPet.Creation.Name);
        // Today's votes began already: the account keeps its vote.
        Assert.Equal(1, User.Instance.BeautyContestVoteCount);
        Assert.False(page.VoteRefillParent.activeSelf);

        page.VoteLeft.onClick.Invoke();
        Assert.True(WaitFor(() => User.Instance.BeautyContestVoteCount == 0));
        lock (StateOf(server))
        {
            var vote = StateOf(server).Votes.Single();
            var winner = StateOf(server).Candidates.Single(c => (string)c["uid"] == (string)vote["winner"]);
            Assert.Equal(left, (string)winner["pet"]["creation"]["name"]);
            Assert.Equal(server.Player, (string)vote["account"]);
        }
        // Equal ratings: the right pet was the better one, so no kamas for this vote.
        Assert.Equal(1000, User.Instance.Gold);
        Assert.False(page.VoteLeft.interactable);
        Assert.True(page.VoteRefillParent.activeSelf);

        // The ad refill is disabled, and even a forced click on it leaves the count at zero.
        Assert.False(page.VoteRefillAd.interactable);
        page.VoteRefillAd.onClick.Invoke();
        Assert.Equal(0, User.Instance.BeautyContestVoteCount);

        Assert.True(page.VoteRefillKamas.interactable);
        page.VoteRefillKamas.onClick.Invoke();
        Assert.Equal(0, User.Instance.Gold);
        Assert.Equal(10, User.Instance.BeautyContestVoteCount);
        // The price shown after the first kamas refill is 2000, so the emptied purse can no longer
        // pay and the button turns off.
        Assert.Equal("2000", page.VoteRefillKamas.GetComponentInChildren<Text>().text);
        Assert.False(page.VoteRefillKamas.interactable);

        // Tapping on: each tap waits for the vote and the next pair before the next one counts.
        Assert.True(WaitFor(() =>
        {
            page.VoteRight.onClick.Invoke();
            return User.Instance.BeautyContestVoteCount == 0;
        }));
        // The extra frames let the last vote reach the server. The total of 11 is the first vote
        // plus the ten refilled ones.
        FrameDriver.Run(10);
        lock (StateOf(server))
            Assert.Equal(11, StateOf(server).Votes.Count);

        Assert.True(page.VoteRefillGems.interactable);
        page.VoteRefillGems.onClick.Invoke();
        Assert.Equal(0, User.Instance.Gems);
        Assert.Equal(10, User.Instance.BeautyContestVoteCount);
        Assert.False(page.VoteRefillGems.interactable);
    }

    [Fact]
    public void VotesRefillOnTheDaysFirstOpenAndNoneIsSpentWithoutAPairOrWhenTheServerRefusesTheVote()
    {
        var server = Online();
        Player(server);
        Candidate(server, "Alice", 1000);
        // A start date of yesterday makes the first open refill to 10 votes and move the date to
        // today.
        User.Instance.BeautyContestVoteStartDate = DateTime.Today.AddDays(-1);
        OpenContest();
        Assert.True(WaitFor(() => Dialog.HomePageRoot.gameObject.activeSelf));
        Settle();
        var notEnough = TranslationBase.Instance.GetTranslationFor("BeautyContestNotEnoughCandidates");

        // One other candidate only: no pair.
        Dialog.GoToVotePage();
        var page = Dialog.VotePageRoot;
        Assert.True(WaitFor(() => MessageBoxTexts().Contains(notEnough)));
        Assert.Null(page.BeautyContextPetViewLeft.BeautyContestPet);
        // With no pair shown, a tap on a vote button spends nothing.
        page.VoteLeft.onClick.Invoke();
        Assert.Equal(10, User.Instance.BeautyContestVoteCount);
        Assert.Equal(DateTime.Today, User.Instance.BeautyContestVoteStartDate);

        // A pair once another pet entered and the page is opened again.
        Candidate(server, "Bob", 1000);
        // Leaving the vote page and opening it again asks the server for a new pair that includes
        // Bob.
        Dialog.GoToMainPage();
        Dialog.GoToVotePage();
        Assert.True(WaitFor(() => page.BeautyContextPetViewLeft.BeautyContestPet != null));

        // The pair left the contest before the vote: refused, nothing spent.
        Answer("OK");
        Assert.True(WaitFor(() => !MessageBoxTexts().Contains(notEnough)));
        lock (StateOf(server))
            StateOf(server).Candidates.Clear();
        page.VoteLeft.onClick.Invoke();
        Assert.True(WaitFor(() => MessageBoxTexts().Contains(notEnough)));
        Assert.Equal(10, User.Instance.BeautyContestVoteCount);
        lock (StateOf(server))
            Assert.Empty(StateOf(server).Votes);
    }

    [Fact]
    public void LeaderboardListsTheSeasonByRatingPerLeagueAndTheScorePageRanksThePlayer()
    {
        var server = Online();
        Player(server);
        Candidate(server, "Alice", 1500);
        Candidate(server, "Bob", 1150);
        Candidate(server, "Carl", 700);
        // Dan belongs to another season, so he appears in none of the lists.
        Candidate(server, "Dan", 1900, "1999-W01");
        // This candidate belongs to the player's own account, so its row shows the user name
        // "player" that Player set.
        Candidate(server, "Pet", 1000, account: server.Player);
        OpenContest();

        // 1000 in a 0-2000 season: third of five leagues (gold), third sub-league of it.
        Assert.True(WaitFor(() => Dialog.ScoreText.text == "1000"));
        Assert.Equal("3", Dialog.SubLeagueText.text);
        Assert.Same(Dialog.GoldMedal, Dialog.LeagueMedal.sprite);
        // Settle runs here because the home page only shows the candidate once the pending answers
        // have arrived.
        Settle();
        // The home page, open as the candidate came, shows it and no longer offers to register.
        Assert.Equal("Pet", Dialog.HomePageRoot.MainPageBeautyContextPetView.PlayerPetname.text);
        Assert.False(Dialog.HomePageRoot.RegisterButton.interactable);

        Dialog.GoToScorePage();
        var page = Dialog.LeaderboardPageRoot;
        // Rows are ordered by rating, highest first, across the whole season.
        var all = new[] { "Alice Owner of Alice 1500", "Bob Owner of Bob 1150", "Pet player 1000", "Carl Owner of Carl 700" };
        // The refresh button and the full row count together show that the list has finished
        // filling.
        Assert.True(WaitFor(() => page.ButtonRefreshButton.activeSelf && Candidates(page).Length == all.Length));
        Assert.Equal(all, Candidates(page));
        Assert.Equal("Alice", page.BeautyContestPetView.BeautyContestPet.Creation.Name);

        page.ChangeLeague((int)BeautyContestLeague.GOLD);
        Assert.True(WaitFor(() => page.ButtonRefreshButton.activeSelf && Candidates(page).Length == 3));
        // In the gold league Alice drops out, and the other rows keep their order.
        Assert.Equal(all.Skip(1), Candidates(page));
        Assert.Equal("Bob", page.BeautyContestPetView.BeautyContestPet.Creation.Name);

        // Back home, the page shows the registered pet and no longer offers to register.
        Dialog.GoToMainPage();
        Assert.Equal("Pet", Dialog.HomePageRoot.MainPageBeautyContextPetView.PlayerPetname.text);
        Assert.False(Dialog.HomePageRoot.RegisterButton.interactable);

        // The main scene on a newborn pet (no tutorial holds it back) shows the season's best pet, once.
        var best = Prefab("BestPet");
        best.AddComponent<BeautyContestBestDialog>().BeautyContestPetView = PetView(best, "Pet");
        GameHandler.Instance.PetDataController.PetData.StartDate = DateTime.Now;
        OpenMainScene(bestPetDialog: best);
        Assert.True(WaitFor(() => Object.FindObjectOfType<BeautyContestBestDialog>() != null));
        Settle();
        // Single proves the dialog opened only once.
        Assert.Equal("Alice", Object.FindObjectsOfType<BeautyContestBestDialog>().Single().BeautyContestPetView.BeautyContestPet.Creation.Name);
    }

    [Fact]
    public void APlayerRankedInLastWeeksSeasonGetsItsPrizeOnce()
    {
        var server = Online();
        Player(server);
        GiftListPrefab();
        var lastWeek = DateTime.Now.AddDays(-7);
        // The season is keyed by ISO year and week. ISOWeek.GetYear is used because, for example,
        // a date in the first days of January can belong to the last ISO week of the year before.
        var season = (string)ServerStandIn.State.Season(ISOWeek.GetYear(lastWeek), ISOWeek.GetWeekOfYear(lastWeek))["uid"];
        Candidate(server, "Pet", 1000, season, server.Player);
        Candidate(server, "Bob", 700, season);
        // A saved season earlier than the current one is what makes the client look for a prize.
        User.Instance.BeautyContestSeason = season;
        OpenContest();

        // First of its season: 50 gems, 3 tokens and the trophy.
        Assert.True(WaitFor(() => Object.FindObjectOfType<GiftListDialog>() != null));
        Object.FindObjectOfType<GiftListDialog>().RetrieveButton.onClick.Invoke();
        FrameDriver.Step();
        Assert.Equal((50, 3, 1), (User.Instance.Gems, User.Instance.Tokens, Inventory.Instance.GetItemQuantity(518)));

        // The contest again: no second prize.
        Object.Destroy(Dialog.transform.parent.gameObject);
        FrameDriver.Step();
        OpenContest();
        Assert.True(WaitFor(() => Dialog.HomePageRoot.gameObject.activeSelf));
        Settle();
        Assert.Null(Object.FindObjectOfType<GiftListDialog>());
        Assert.Equal(50, User.Instance.Gems);
        // Its saved season is now this week's, in which it has no candidate: the contest is over.
        Assert.Contains(TranslationBase.Instance.GetTranslationFor("BeautyContestTooLate"), MessageBoxTexts());
    }

    [Fact]
    public void APrizeDueIsKeptWhenTheServerCannotBeReachedForTheCandidate()
    {
        var server = Online();
        Player(server);
        var lastWeek = DateTime.Now.AddDays(-7);
        var season = (string)ServerStandIn.State.Season(ISOWeek.GetYear(lastWeek), ISOWeek.GetWeekOfYear(lastWeek))["uid"];
        Candidate(server, "Pet", 1000, season, server.Player);
        User.Instance.BeautyContestSeason = season;

        // The connection is lost once the season came, before the candidate is asked for.
        Application.LogCallback cut = (message, stack, type) => { if (message == "[BeautyContest] GetOwnCandidateInfo") server.Shop.Stub.Dispose(); };
        Application.logMessageReceived += cut;
        // The finally block removes the handler even when the wait fails, so it cannot cut a later
        // test's server.
        try
        {
            OpenContest();
            Assert.True(WaitFor(() => MessageBoxTexts().Any()));
        }
        finally
        {
            Application.logMessageReceived -= cut;
        }
        Assert.Equal(new[] { TranslationBase.Instance.GetTranslationFor("PelnerixConnectError") }, MessageBoxTexts());
        // The saved season is left unchanged, so the prize can still be claimed on a later open.
        Assert.Equal(season, User.Instance.BeautyContestSeason);
    }

    /// <summary>
    /// The rows' candidates in list order, after checking the rows are ranked 1, 2, 3...
    /// </summary>
    private static string[] Candidates(BeautyContestLeaderboardPage page)
    {
        // Each row reads "rank pet owner score". Only the first space is split, so "1 Alice Owner
        // of Alice 1500" gives rank "1" and "Alice Owner of Alice 1500".
        var rows = Rows(page);
        Assert.Equal(Enumerable.Range(1, rows.Length).Select(i => i.ToString()), rows.Select(r => r.Split(' ')[0]));
        return rows.Select(r => r.Substring(r.IndexOf(' ') + 1)).ToArray();
    }

    [Fact]
    public void NewsComeFromTheServerInItsOrderAndReadingOneLowersTheCountAndIsSaved()
    {
        var server = Online();
        MainSceneParts();
        // The articles are added with ids from 3 down to 1, which is the order the rows are
        // expected to show.
        lock (StateOf(server))
            for (int id = 3; id >= 1; id--)
                StateOf(server).News.Add(new JObject
                {
                    ["id"] = id, ["category"] = "Event", ["name"] = "News " + id, ["date"] = "2024-0" + id + "-01",
                    ["url"] = "https://news.example/" + id, ["baseline"] = "<p>Issue <strong>" + id + "</strong></p>"
                });
        // The manager is a singleton, so articles left over from an earlier test are cleared
        // first.
        if (NewsManager.Instance.News() != null)
            NewsManager.Instance.Clear();
        // The badge is built inactive and its Text is wired before it is activated, so its setup
        // can find the field.
        var badge = Inactive("NewsBadge");
        badge.AddComponent<CanvasGroup>();
        var count = badge.AddComponent<UiNewsRedCount>();
        count.Text = Child(badge, "Count", typeof(Text)).GetComponent<Text>();
        badge.SetActive(true);

        NewsManager.Instance.Refresh();
        Assert.True(WaitFor(() => NewsManager.Instance.Unread() == 3));
        // An alpha of 1 means the badge is visible with the count of 3.
        Assert.True(WaitFor(() => count.Cg.alpha == 1 && count.Count == 3));

        var prefab = Prefab("News");
        var offers = prefab.AddComponent<UiNewsOffersController>();
        offers.PnlNews = Wire(Child(prefab, "PnlNews").AddComponent<UiNewsController>());
        offers.PnlNews.gameObject.SetActive(false);
        offers.PnlNews.NewsPrefab = Wire(Prefab("Article").AddComponent<UiNewsArticle>());
        // The PnlNews of the clone is used, not the one on the prefab.
        var screen = Object.Instantiate(prefab).GetComponent<UiNewsOffersController>().PnlNews;
        FrameDriver.Step();

        var rows = screen.NewsList.GetComponentsInChildren<UiNewsArticle>();
        Assert.Equal(new[] { "News 3", "News 2", "News 1" }, rows.Select(r => r.Title.text));
        Assert.Equal("News 3", screen.Title.text);
        // The HTML baseline is converted: strong becomes b and the paragraph tags are dropped.
        Assert.Equal("Issue <b>3</b>", screen.Body.text);
        // Opening the screen shows the first article and marks it read, which brings the count
        // from 3 to 2.
        Assert.True(WaitFor(() => count.Count == 2));

        rows[2].OnPointerClick(null);
        Assert.Equal("News 1", screen.Title.text);
        Assert.True(rows[2].ImgSelected.gameObject.activeSelf);
        Assert.False(rows[0].ImgSelected.gameObject.activeSelf);
        Assert.True(WaitFor(() => count.Count == 1));
        // The saved flags show News 3 and News 1 as read and News 2 as unread.
        Assert.Equal(new[] { true, false, true }, LocalSaveManager.LoadNews().Select(n => n.Read));

        // A later refresh keeps what was read, adds the new article and drops the withdrawn one.
        lock (StateOf(server))
        {
            // Index 1 is News 2. Removing it and putting News 4 first leaves the server order as
            // 4, 3, 1.
            StateOf(server).News.RemoveAt(1);
            StateOf(server).News.Insert(0, new JObject { ["id"] = 4, ["name"] = "News 4" });
        }
        NewsManager.Instance.Refresh();
        Assert.True(WaitFor(() => NewsManager.Instance.Get(4) != null));
        Assert.Equal(new long?[] { 4, 3, 1 }, LocalSaveManager.LoadNews().Select(n => n.Cms.Id));
        Assert.Equal(new[] { false, true, true }, NewsManager.Instance.News().Select(n => n.Read));
        // Only News 4 is unread, so the badge shows 1.
        Assert.True(WaitFor(() => count.Count == 1));
    }
}
