using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The engine's part for the Shooter and Invader tests: the start scene's prefabs and the player's
/// pet (EvoScene), the parts every mini-game scene holds (camera, event system, canvas, the common
/// handler with its prefabs), the tap that starts a game, and the trigger messages the 2D physics
/// would send.
/// </summary>
public abstract class ArcadeScene : EvoScene
{
    private static readonly HashSet<(Collider2D, Collider2D)> Touching = new HashSet<(Collider2D, Collider2D)>();

    protected ArcadeScene()
    {
        Random.InitState(2);
        Touching.Clear();
        MainSceneParts();
    }

    /// <summary>
    /// A mini-game scene for this game and level, its own handler on specific. It starts at the
    /// first frame with the achievements intro.
    /// </summary>
    protected static CommonMiniGameHandler MiniGameScene(int gameId, int level, GameObject specific)
    {
        GameHandler.Instance.CurrentMiniGameId = gameId;
        GameHandler.Instance.MiniGameLevel = level;

        var camera = new GameObject("Main Camera", typeof(Camera), typeof(BWEffect));
        camera.tag = "MainCamera";
        new GameObject("EventSystem", typeof(EventSystem));
        new GameObject("AdManager", typeof(AdManager));
        var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));

        MiniGameLibrary.Instance.AchievementPrefab = AchievementView(Prefab("Achievement"));
        Resources.Register("MiniGames/TapToPass", Prefab("TapToPass", typeof(Image)));
        Resources.Register("Prefabs/MiniGameEndDialog", Wire(Prefab("MiniGameEndDialog").AddComponent<MiniGameEndDialogController>()).gameObject);

        var common = Inactive("CommonMiniGameHandler").AddComponent<CommonMiniGameHandler>();
        common.LevelSplashPrefab = Prefab("LevelSplash", typeof(Text));
        var relaunch = Prefab("Relaunch").AddComponent<RelaunchHandler>();
        relaunch.GemButton = Child(relaunch.gameObject, "Gems", typeof(Image), typeof(Button), typeof(SelectionButton)).GetComponent<SelectionButton>();
        relaunch.AdButton = Child(relaunch.gameObject, "Ad", typeof(Image), typeof(Button), typeof(SelectionButton)).GetComponent<SelectionButton>();
        relaunch.CancelButton = Child(relaunch.gameObject, "Cancel", typeof(Image));
        common.RelaunchPrefab = Wire(relaunch).gameObject;
        common.MainCanvas = canvas.GetComponent<Canvas>();
        common.SpecificMiniGameHandler = specific;
        common.gameObject.SetActive(true);
        return common;
    }

    /// <summary>
    /// The Whack-a-mole scene (game 6) at this level: handler, its UI, and a board of nine holes
    /// (a collider each) with their moles (body and bomb sprites, hit effects).
    /// </summary>
    protected static WamGameHandler WamScene(int level)
    {
        var go = Inactive("WamGameHandler");
        var handler = go.AddComponent<WamGameHandler>();
        handler.CoinPrefab = Prefab("Coin", typeof(SpriteRenderer));
        handler.FXMoleHitted = Prefab("MissFX");
        handler.Flash = Child(go, "Flash");
        handler.EndPanel = Wire(Child(go, "EndPanel").AddComponent<EndGameRoot>());
        Wire(Child(go, "UI").AddComponent<WamUiController>());

        handler.Board = Child(go, "Board").AddComponent<WamBoard>();
        handler.Board.Holes = new List<Hole>();
        for (int i = 0; i < 9; i++)
        {
            var holeGo = Child(handler.Board.gameObject, "Hole" + i, typeof(BoxCollider2D));
            holeGo.transform.localPosition = new Vector3((i % 3 - 1) * 1.5f, (i / 3 - 1) * 1.5f, 0);
            var hole = holeGo.AddComponent<Hole>();
            var moleGo = Child(holeGo, "Mole");
            hole.MyMole = moleGo.AddComponent<Mole>();
            hole.MyMole.Render = Child(moleGo, "Render", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            hole.MyMole.Bomb = Child(moleGo, "Bomb", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            hole.MyMole.FXBomb = Prefab("BombFX");
            hole.MyMole.FXMoleHitted = Prefab("HitFX");
            handler.Board.Holes.Add(hole);
        }

        go.SetActive(true);
        MiniGameScene(6, level, go);
        return handler;
    }

    /// <summary>
    /// Lets the intro show, taps it away and plays until the game has started.
    /// </summary>
    protected static void TapToStart()
    {
        FrameDriver.Run(30);
        Input.SetMouseButton(0, true);
        FrameDriver.Step();
        Input.SetMouseButton(0, false);
        Assert(FrameDriver.RunUntil(() => CommonMiniGameHandler.Instance.GameStarted, 90), "the game starts");
    }

    /// <summary>
    /// One frame, then the trigger (or collision) messages for the colliders that started to
    /// overlap, sent to both objects as the 2D physics would.
    /// </summary>
    protected static void Step()
    {
        FrameDriver.Step();
        var colliders = new List<Collider2D>();
        foreach (var c in Object.FindObjectsOfType<Collider2D>())
            if (c.enabled)
                colliders.Add(c);
        var now = new HashSet<(Collider2D, Collider2D)>();
        for (int i = 0; i < colliders.Count; i++)
        {
            for (int j = i + 1; j < colliders.Count; j++)
            {
                Collider2D a = colliders[i], b = colliders[j];
                if (!Overlap(a.bounds, b.bounds))
                    continue;
                now.Add((a, b));
                if (Touching.Contains((a, b)) || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy)
                    continue;
                if (a.isTrigger || b.isTrigger)
                {
                    a.gameObject.SendMessage("OnTriggerEnter2D", b, SendMessageOptions.DontRequireReceiver);
                    if (b && b.gameObject.activeInHierarchy && a)
                        b.gameObject.SendMessage("OnTriggerEnter2D", a, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(b), SendMessageOptions.DontRequireReceiver);
                    if (b && b.gameObject.activeInHierarchy && a)
                        b.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D(a), SendMessageOptions.DontRequireReceiver);
                }
            }
        }
        Touching.Clear();
        Touching.UnionWith(now);
    }

    /// <summary>
    /// Steps until done holds; false if maxFrames ran out first.
    /// </summary>
    protected static bool StepUntil(System.Func<bool> done, int maxFrames)
    {
        for (int i = 0; i < maxFrames; i++)
        {
            if (done())
                return true;
            Step();
        }
        return done();
    }

    private static bool Overlap(Bounds a, Bounds b)
    {
        return a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y;
    }

    /// <summary>
    /// A prefab made of the given components, with a box collider of this size.
    /// </summary>
    protected static GameObject Body(string name, Vector2 size, bool trigger, params System.Type[] components)
    {
        var go = Prefab(name, typeof(SpriteRenderer), typeof(BoxCollider2D));
        var box = go.GetComponent<BoxCollider2D>();
        box.size = size;
        box.isTrigger = trigger;
        foreach (var type in components)
            go.AddComponent(type);
        return go;
    }

    /// <summary>
    /// A finger at this screen point: Began when it lands, Moved when it moves, held otherwise.
    /// </summary>
    protected static void Finger(Vector3 world, TouchPhase phase)
    {
        Vector3 screen = Camera.main.WorldToScreenPoint(world);
        Input.SetTouches(new Touch { fingerId = 0, phase = phase, position = screen });
    }

    private static void Assert(bool condition, string what)
    {
        Xunit.Assert.True(condition, what);
    }
}
