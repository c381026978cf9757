using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class InfiniteJumpTests : ArcadeScene
{
    private const int InfiniteJumpId = 7;

    private float _baseY = float.MinValue;
    private float _lastY;
    private bool _rising;
    private float _maxY;
    private readonly List<float> _jumps = new List<float>();

    /// <summary>
    /// The Infinite jump scene: handler with its UI, the board manager with the platform pools
    /// (one per platform type), the coin, meteor, milestone, goal, start and bonus prefabs, the pet
    /// with its trigger box, and the follow camera on the main camera.
    /// </summary>
    private static void JumpScene(int level, InfiniteJumpBonusType bonus)
    {
        var go = Inactive("InfiniteJumpGameHandler");
        var handler = go.AddComponent<InfiniteJumpGameHandler>();
        handler.EndRoot = Wire(Child(go, "EndRoot").AddComponent<EndGameRoot>());
        handler.VersusRoot = Wire(Child(go, "Versus").AddComponent<VersusUIRoot>());
        handler.LifeUI = Enumerable.Range(0, 3).Select(i => Child(go, "Life" + i)).ToList();
        Wire(handler);

        var boardGo = Inactive("InfiniteJumpBoardManager");
        var board = boardGo.AddComponent<InfiniteJumpBoardManager>();
        board.CoinPrefab = Item("Coin", new Vector2(0.3f, 0.3f), JumpObjectType.COIN);
        board.SpikesPrefab = Prefab("Spikes");
        board.MeteorPrefab = Item("Meteor", new Vector2(0.5f, 0.5f), JumpObjectType.METEOR);
        board.MeteorFrequency = Enumerable.Repeat(100, 10).ToList();
        board.MilestonePrefab = Prefab("Milestone");
        Child(board.MilestonePrefab, "Label", typeof(Text));
        Child(board.MilestonePrefab, "pnl_line");
        board.MilestonesCanvas = new GameObject("Milestones", typeof(RectTransform), typeof(Canvas)).GetComponent<Canvas>();
        board.GoalPrefab = Body("Goal", new Vector2(6, 0.5f), true, typeof(InfiniteJumpGoal));
        board.StartPrefab = Body("Start", new Vector2(2, 0.2f), true, typeof(InfiniteJumpBoardObject), typeof(InfiniteJumpPlatform));
        board.ClassicPooler = Pool(boardGo, "Classic");
        board.SpeedPooler = Pool(boardGo, "Speed");
        board.WeekPooler = Pool(boardGo, "Week");
        board.MovingPooler = Pool(boardGo, "Moving");
        board.PlatformDatas = new List<InfiniteJumpBoardManager.PlatformData>
        {
            Data(InfinitePlatformType.BigJump, 7),
            Data(InfinitePlatformType.Fragile, 5),
            Data(InfinitePlatformType.Moving, 6)
        };
        var bonusGo = Body("Bonus", new Vector2(0.5f, 0.5f), true, typeof(InfiniteJumpBonus));
        bonusGo.GetComponent<InfiniteJumpBonus>().Type = bonus;
        bonusGo.GetComponent<InfiniteJumpBonus>().CoinCollectPrefab = Prefab("CoinFX");
        board.BonusObject = new List<GameObject> { bonusGo };

        var petGo = Inactive("InfiniteJumpPet");
        petGo.transform.position = new Vector3(0, 2, -1);
        var box = petGo.AddComponent<BoxCollider2D>();
        box.size = new Vector2(0.5f, 0.5f);
        box.isTrigger = true;
        var pet = petGo.AddComponent<InfiniteJumpPet>();
        pet.PetCollider = box;
        pet.ShieldPrefab = Prefab("ShieldFX");
        pet.MagnetPrefab = Prefab("MagnetFX");
        pet.HyperLightPrefab = Prefab("HyperLightFX");

        petGo.SetActive(true);
        boardGo.SetActive(true);
        go.SetActive(true);
        MiniGameScene(InfiniteJumpId, level, go);
        var follow = Camera.main.gameObject.AddComponent<InfiniteJumpSmoothFollowCamera>();
        follow.Target = petGo.transform;
        board.SmoothCam = follow;
    }

    private static GameObject Item(string name, Vector2 size, JumpObjectType type)
    {
        var go = Body(name, size, true, typeof(InfiniteJumpBoardObject));
        go.GetComponent<InfiniteJumpBoardObject>().Type = type;
        return go;
    }

    private static GameObjectPooler Pool(GameObject board, string name)
    {
        var pool = Child(board, name + "Pool").AddComponent<GameObjectPooler>();
        pool.PooledObject = Body(name, new Vector2(1, 0.2f), true, typeof(InfiniteJumpBoardObject), typeof(InfiniteJumpPlatform));
        return pool;
    }

    private static InfiniteJumpBoardManager.PlatformData Data(InfinitePlatformType type, int every)
    {
        return new InfiniteJumpBoardManager.PlatformData { Type = type, Weight = 1, Frequency = Enumerable.Repeat(every, 10).ToList() };
    }

    private static InfiniteJumpPet Pet
    {
        get { return InfiniteJumpPet.Instance; }
    }

    private static IEnumerable<InfiniteJumpPlatform> Platforms()
    {
        return Object.FindObjectsOfType<InfiniteJumpPlatform>().Where(p => p.GetComponent<Collider2D>().enabled);
    }

    /// <summary>
    /// The player: tilts the phone towards a bonus within reach, else the lowest platform above
    /// the one the pet last jumped from, or by the given tilt, until done holds. Notes the
    /// platforms jumped from and the highest point.
    /// </summary>
    private bool Play(System.Func<bool> done, int maxFrames, float? tilt = null)
    {
        for (int i = 0; i < maxFrames && !done(); i++)
        {
            Vector3 pet = Pet.transform.position;
            Transform target = Platforms().Where(p => p.transform.position.y > _baseY).OrderBy(p => p.transform.position.y).Select(p => p.transform).FirstOrDefault();
            var bonus = Object.FindObjectOfType<InfiniteJumpBonus>();
            if (bonus != null && bonus.transform.position.y > _baseY && bonus.transform.position.y < _baseY + 3)
                target = bonus.transform;
            float steer = tilt ?? (target == null ? 0 : Mathf.Clamp((target.position.x - pet.x) * 2, -1, 1));
            Input.acceleration = new Vector3(steer, 0, 0);
            Step();
            if (Pet == null)
                break;

            float y = Pet.transform.position.y;
            if (!_rising && y > _lastY)
            {
                _baseY = y;
                var from = Object.FindObjectsOfType<InfiniteJumpPlatform>().OrderBy(p => (p.transform.position - Pet.transform.position).sqrMagnitude).First();
                _jumps.Add(from.transform.position.y);
            }
            _rising = y > _lastY;
            _lastY = y;
            _maxY = Mathf.Max(_maxY, y);
        }
        return done();
    }

    [Fact]
    public void PetClimbsThePlatformsFallsOutOfLivesThenRocketsToTheGoal()
    {
        JumpScene(0, InfiniteJumpBonusType.ROCKET);
        TapToStart();
        var handler = InfiniteJumpGameHandler.Instance;
        var common = CommonMiniGameHandler.Instance;
        Assert.Equal(20, Object.FindObjectsOfType<InfiniteJumpPlatform>().Count(p => p.gameObject.activeSelf));
        _lastY = Pet.transform.position.y;

        // Steered by the tilt, the pet jumps up from platform to platform. The height scores.
        Assert.True(Play(() => _jumps.Count >= 4 && !_rising, 600));
        Assert.Equal(_jumps.OrderBy(y => y).Distinct(), _jumps);
        Assert.Equal(3, Pet.RemainingLife());
        Assert.Equal(((int)(_maxY / 75f * 225f)).ToString(), handler.ScoreLabel.text);

        // Tilted hard to the side, it misses every platform and falls, is put back in the view,
        // and falls again: the third fall ends the game, with the retry offered. Each fall cost
        // 10 points.
        Assert.True(Play(() => Object.FindObjectOfType<RelaunchHandler>() != null, 600, 1));
        Assert.Equal(0, Pet.RemainingLife());
        Assert.Equal(3, Pet.LostLifeCount());
        Assert.True(handler.IsGameOver());
        Assert.Equal(System.Math.Max(0, (int)(_maxY / 75f * 225f) - 30), common.Score);
        // The completion is the height it fell from, not the best one.
        Assert.InRange(common.LevelCompletion * 75f, Pet.DeadY - 1, Pet.DeadY + 1);
        Assert.True(common.LevelCompletion < _maxY / 75f - 0.05f);

        // Paid with gems, it plays on with one life. The platforms left below go back to the pools
        // and come again above, up to the rocket, which carries the pet through them to the goal:
        // a win.
        User.Instance.Gems = PetSettingsHandler.Instance.PetSettings.MiniGameContinueGemCost;
        Object.FindObjectOfType<RelaunchHandler>().PayGems();
        TapToStart();
        Assert.Equal(1, Pet.RemainingLife());
        _baseY = float.MinValue;
        Assert.True(Play(() => Pet.RocketTime > 0, 900));
        var platforms = Object.FindObjectsOfType<InfiniteJumpPlatform>().Where(p => p.gameObject.activeSelf && p.name.StartsWith("InfiniteJumpPlatform ")).ToList();
        Assert.Equal(20, platforms.Count);
        Assert.True(platforms.Min(p => int.Parse(p.name.Substring(21))) > 0);
        Assert.True(platforms.Max(p => int.Parse(p.name.Substring(21))) >= 20);
        Assert.NotNull(Pet.transform.Find("HyperLightFX(Clone)"));
        float rocketFrom = Pet.transform.position.y;
        Assert.True(Play(() => Object.FindObjectOfType<MiniGameEndDialogController>() != null, 300));
        Assert.True(_maxY - rocketFrom > 55);
        var dialog = Object.FindObjectOfType<MiniGameEndDialogController>();
        Assert.True(dialog.Win);
        Assert.Equal(1f, dialog.LevelCompletion);
        // The score is the best height the handler saw, one frame short of the goal at rocket speed
        // (up to 225 for the level's 75), less the three falls.
        Assert.Equal((long)common.Score, dialog.Score);
        Assert.InRange(dialog.Score, 225 - 3 - 30, 225 - 30);
    }
}
