using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using GAF.Core;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using State = ServerStandIn.State;

/// <summary>
/// The engine's part for the beauty contest and news tests: the start prefabs and main-scene parts
/// (EvoScene), the player's pet as last saved on the server stand-in, other accounts' candidates,
/// and the contest scene's objects with their fields and buttons wired as the scene holds them.
/// </summary>
public abstract class BeautyScene : EvoScene, IDisposable
{
    private EvoServer _server;

    protected BeautyContestDialogController Dialog;
    protected BeautyContestCameraDialogController Camera;
    protected SmileyButton[] Smileys;

    /// <summary>
    /// Saves of its own, empty at each test.
    /// </summary>
    protected BeautyScene()
    {
        var saves = Path.Combine(Path.GetTempPath(), "beauty-tests-" + Environment.ProcessId);
        if (Directory.Exists(saves))
            Directory.Delete(saves, true);
        Application.persistentDataPath = Directory.CreateDirectory(saves).FullName;
    }

    /// <summary>
    /// Both servers' stand-in with the player signed in, stopped when the test ends.
    /// </summary>
    protected EvoServer Online()
    {
        return _server = new EvoServer();
    }

    /// <summary>
    /// The saves the test's last steps sent are answered before the servers stop, so no late
    /// answer reaches the next test.
    /// </summary>
    void IDisposable.Dispose()
    {
        if (_server != null)
        {
            Settle();
            _server.Dispose();
        }
        Dispose();
    }

    protected static State StateOf(EvoServer server)
    {
        return server.Shop.Stub.State;
    }

    protected static string CurrentSeason()
    {
        return (string)State.CurrentSeason()["uid"];
    }

    /// <summary>
    /// The main scene's parts with the player's child pet (one dropping) as the game last saved it
    /// on the server, and the dropping clip.
    /// </summary>
    protected static PetData Player(EvoServer server)
    {
        MainSceneParts(1);
        PetClipsWithBones();
        Make<AdManager>();
        User.Instance.Uid = server.Player;
        User.Instance.Name = "player";
        var pet = GameHandler.Instance.PetDataController.PetData;
        pet.Age = (int)AgeType.CHILD;
        pet.EvolutionTypeId = (int)EvolutionType.Normal;
        pet.PooPositions.Add(new SerializableVector3(0.5f, 1f, 0));
        lock (StateOf(server))
            StateOf(server).Pets[pet.Uid] = JObject.FromObject(pet.ToNetwork());

        AnimationResourceLibrary.Instance.PooAnimations.Clear();
        Resources.Register("flash/poos/poo_classic", Prefab("PooClip", typeof(GAFBakedMovieClip)));
        return pet;
    }

    /// <summary>
    /// A candidate of another account (or of the given one) with a child pet of this name.
    /// </summary>
    protected static string Candidate(EvoServer server, string petName, int elo, string season = null, string account = null)
    {
        var state = StateOf(server);
        lock (state)
        {
            var pet = new PetData { Uid = State.NewUid(), Name = petName, DrarovioTypeId = 2, Age = (int)AgeType.CHILD, EvolutionTypeId = (int)EvolutionType.Normal }.ToNetwork();
            var uid = State.NewUid();
            state.Candidates.Add(new JObject
            {
                ["uid"] = uid,
                ["account"] = account ?? state.AddGameAccount("Owner of " + petName).Uid,
                ["season"] = season ?? CurrentSeason(),
                ["elo"] = elo,
                ["pet"] = JObject.FromObject(new BeautyContestPet
                {
                    Creation = pet.Creation, Evolution = pet.Evolution, Decoration = pet.Decoration,
                    Customization = pet.Customization, Poos = new List<Com.Pelnerix.Dofuspets.Swagger.Model.Poo>(), AnimationIndex = 1
                })
            });
            return uid;
        }
    }

    /// <summary>
    /// The contest scene: its controller with the contest UI (home, vote and leaderboard pages,
    /// score texts, medals) and the camera mode (posing pet, smileys, menus), then started.
    /// </summary>
    protected void OpenContest()
    {
        var root = Inactive("BeautyContest");
        var scene = root.AddComponent<BeautyContestSceneController>();
        scene.BeautyContestUIRoot = Child(root, "UI");
        scene.CameraModeRoot = Child(root, "CameraMode");
        scene.CameraModeUIRoot = Child(root, "CameraModeUI");
        scene.CameraModeRoot.SetActive(false);
        scene.CameraModeUIRoot.SetActive(false);

        Dialog = Wire(scene.BeautyContestUIRoot.AddComponent<BeautyContestDialogController>());
        Dialog.BronzeMedal = Resources.Load<Sprite>("medals/bronze");
        Dialog.SilverMedal = Resources.Load<Sprite>("medals/silver");
        Dialog.GoldMedal = Resources.Load<Sprite>("medals/gold");
        Dialog.PlatiniumMedal = Resources.Load<Sprite>("medals/platinium");
        Dialog.DiamondMedal = Resources.Load<Sprite>("medals/diamond");

        var home = Wire(Child(Dialog.gameObject, "Home").AddComponent<BeautyContestHomePage>());
        home.MainPageBeautyContextPetView = PetView(home.gameObject, "Pet");
        home.RegisterButton.onClick.AddListener(home.Register);
        home.CameraButton.onClick.AddListener(home.GoToPicture);
        Dialog.HomePageRoot = home;

        var vote = Wire(Child(Dialog.gameObject, "Vote").AddComponent<BeautyContestVotePage>());
        vote.BeautyContextPetViewLeft = PetView(vote.gameObject, "Left");
        vote.BeautyContextPetViewRight = PetView(vote.gameObject, "Right");
        vote.VoteLeft.onClick.AddListener(vote.VoteForLeft);
        vote.VoteRight.onClick.AddListener(vote.VoteForRight);
        foreach (var refill in new[] { vote.VoteRefillKamas, vote.VoteRefillGems, vote.VoteRefillAd })
            Child(refill.gameObject, "Price", typeof(Text));
        vote.VoteRefillKamas.onClick.AddListener(vote.RefillWithKamas);
        vote.VoteRefillGems.onClick.AddListener(vote.RefillWithGems);
        vote.VoteRefillAd.onClick.AddListener(vote.RefillWithAd);
        Dialog.VotePageRoot = vote;

        Dialog.LeaderboardPageRoot = Leaderboard(Dialog.gameObject, "Leaderboard");
        Dialog.FriendsLeaderboardPageRoot = Leaderboard(Dialog.gameObject, "FriendsLeaderboard");

        Camera = Wire(scene.CameraModeUIRoot.AddComponent<BeautyContestCameraDialogController>());
        Camera.MenuCanvasGroup = Child(Camera.gameObject, "Menu", typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        Camera.SmileyCanvasGroup = Child(Camera.gameObject, "Smileys", typeof(CanvasGroup)).GetComponent<CanvasGroup>();
        Camera.PetView = PetView(scene.CameraModeRoot, "Pet");
        Smileys = Enumerable.Range(0, MenuCamera.AvailableSequences.Length).Select(i =>
        {
            var smiley = Child(Camera.SmileysParent, "Smiley" + i, typeof(Image), typeof(Button)).AddComponent<SmileyButton>();
            smiley.Button = smiley.GetComponent<Button>();
            smiley.SelectionButton = smiley.gameObject.AddComponent<SelectionButton>();
            smiley.Index = i;
            return smiley;
        }).ToArray();

        root.SetActive(true);
    }

    private static BeautyContestLeaderboardPage Leaderboard(GameObject parent, string name)
    {
        var page = Wire(Child(parent, name).AddComponent<BeautyContestLeaderboardPage>());
        page.PetAnimationHandler = Child(page.gameObject, "Preview").AddComponent<PetAnimationHandler>();
        page.PetAnimationHandler.NeedPetData = false;
        page.BeautyContestPetView = PetView(page.gameObject, "Pet");
        page.LeaderBoardListParent = Child(page.gameObject, "List").transform;
        var row = Prefab("Candidate", typeof(Image), typeof(Button));
        Wire(row.AddComponent<BeautyContestLeaderboardCandidate>());
        page.CandidateViewPrefab = row;
        return page;
    }

    /// <summary>
    /// The pet picture: background and corner layers, the pet clip, the droppings and the name.
    /// </summary>
    protected static BeautyContestPetView PetView(GameObject parent, string name)
    {
        var view = Wire(Child(parent, name).AddComponent<BeautyContestPetView>());
        foreach (var field in typeof(BeautyContestPetView).GetFields().Where(f => f.FieldType == typeof(SpriteRenderer)))
            field.SetValue(view, Child(view.gameObject, field.Name, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
        view.PetAnimationHandler = Child(view.gameObject, "Pet").AddComponent<PetAnimationHandler>();
        view.PetAnimationHandler.NeedPetData = false;
        view.PooDisplayer = Child(view.gameObject, "Poos").AddComponent<PooDisplayer>();
        view.PooDisplayer.PooPrefab = Prefab("Poo").AddComponent<Poo>();
        return view;
    }

    protected static string[] Rows(BeautyContestLeaderboardPage page)
    {
        return page.LeaderBoardListParent.GetComponentsInChildren<BeautyContestLeaderboardCandidate>()
            .Select(r => r.RankText.text + " " + r.PetNameText.text + " " + r.UserNameText.text + " " + r.ScoreText.text).ToArray();
    }
}
