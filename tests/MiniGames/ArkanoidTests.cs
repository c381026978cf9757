using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class ArkanoidTests : ArcadeScene
{
    private const int ArkanoidId = 0;

    private static readonly ArkanoidBonusType[] BonusTypes =
        { ArkanoidBonusType.Bomb, ArkanoidBonusType.Life, ArkanoidBonusType.MachineGun, ArkanoidBonusType.Magnet, ArkanoidBonusType.MultiBalls, ArkanoidBonusType.Kama };

    /// <summary>
    /// The Arkanoid scene: handler with its bloc, ball and bonus prefabs, the racket named "Racket"
    /// with its two cannons, the side walls, lives and score.
    /// </summary>
    private static ArkanoidGameHandler ArkanoidScene(int level)
    {
        var go = Inactive("ArkanoidGameHandler");
        var handler = go.AddComponent<ArkanoidGameHandler>();

        var bloc = Body("Bloc", new Vector2(0.315f, 0.15f), false);
        bloc.tag = "ArkanoidBloc";
        var blocScript = Wire(bloc.AddComponent<ArkanoidBloc>());
        blocScript.SpriteRenderer = bloc.GetComponent<SpriteRenderer>();
        blocScript.BrokenSpriteRenderer = Child(bloc, "Broken", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        blocScript.BrokenSprites = Enumerable.Range(0, 3).Select(i => Resources.Load<Sprite>("arkanoid/broken" + i)).ToList();
        handler.ArkanoidBlocPrefab = bloc;

        var ball = Prefab("Ball", typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(ArkanoidBall));
        ball.GetComponent<CircleCollider2D>().radius = 0.05f;
        handler.ArkanoidBallPrefab = ball;

        var fields = new[] { "BonusBomb", "BonusHealth", "BonusMachineGun", "BonusMagnet", "BonusMultiballs", "BonusKama" };
        for (int i = 0; i < fields.Length; i++)
        {
            var bonus = Body(fields[i], new Vector2(0.3f, 0.3f), true).AddComponent<ArkanoidBonus>();
            bonus.BonusType = BonusTypes[i];
            bonus.Duration = BonusTypes[i] == ArkanoidBonusType.MachineGun ? 5 : BonusTypes[i] == ArkanoidBonusType.Bomb ? 2 : 0;
            bonus.obtainFX = Prefab("ObtainFX");
            bonus.DestroyFX = Prefab("BonusFX");
            typeof(ArkanoidGameHandler).GetField(fields[i]).SetValue(handler, bonus.gameObject);
        }

        var racketGo = new GameObject("Racket", typeof(SpriteRenderer), typeof(BoxCollider2D));
        racketGo.GetComponent<BoxCollider2D>().size = new Vector2(1f, 0.2f);
        racketGo.transform.position = new Vector3(0, -4, 0);
        var racket = racketGo.AddComponent<ArkanoidRacket>();
        racket.LeftCanon = Child(racketGo, "LeftCanon", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        racket.RightCanon = Child(racketGo, "RightCanon", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        racket.BulletPrefab = Body("Bullet", new Vector2(0.05f, 0.1f), true, typeof(ArkanoidBullet));
        racket.BulletPrefab.GetComponent<ArkanoidBullet>().DestroyFX = Prefab("BulletFX");
        handler.ArkanoidRacket = racket;

        handler.LeftCollider2D = Wall(-2.9f);
        handler.RightCollider2D = Wall(2.9f);
        handler.LifeUI = Enumerable.Range(0, 3).Select(i => Child(go, "Life" + i)).ToList();
        Wire(handler);

        go.SetActive(true);
        MiniGameScene(ArkanoidId, level, go);
        return handler;
    }

    private static Collider2D Wall(float x)
    {
        var wall = new GameObject("Wall", typeof(BoxCollider2D));
        wall.tag = "Wall";
        wall.transform.position = new Vector3(x, 0, 0);
        wall.GetComponent<BoxCollider2D>().size = new Vector2(0.2f, 10f);
        return wall.GetComponent<BoxCollider2D>();
    }

    private static ArkanoidGameHandler Game
    {
        get { return ArkanoidGameHandler.Instance; }
    }

    /// <summary>
    /// The finger lands at x (the racket follows), then lifts the next frame (the ball leaves).
    /// </summary>
    private static void TapAndLaunch(float x)
    {
        Finger(new Vector3(x, -4, 0), TouchPhase.Began);
        FrameDriver.Step();
        Finger(new Vector3(x, -4, 0), TouchPhase.Ended);
        FrameDriver.Step();
        Input.SetTouches();
        FrameDriver.Step();
    }

    /// <summary>
    /// The ball is moved onto the bloc; the physics sends the collision to both.
    /// </summary>
    private static void Hit(ArkanoidBall ball, ArkanoidBloc bloc)
    {
        ball.transform.position = bloc.transform.position;
        ball.SendMessage("OnCollisionEnter2D", new Collision2D(bloc.GetComponent<Collider2D>()));
        if (bloc)
            bloc.SendMessage("OnCollisionEnter2D", new Collision2D(ball.GetComponent<Collider2D>()));
        FrameDriver.Step();
    }

    private static List<ArkanoidBloc> Blocs(ArkanoidBlocType type)
    {
        return Object.FindObjectsOfType<ArkanoidBloc>().Where(b => b.ArkanoidBlocType == type).OrderBy(b => b.transform.position.x).ToList();
    }

    /// <summary>
    /// Every ball in play drops below the screen.
    /// </summary>
    private static void DropBalls()
    {
        foreach (var b in Object.FindObjectsOfType<ArkanoidBall>())
            b.transform.position = new Vector3(0, -6, 0);
        FrameDriver.Step();
        FrameDriver.Step();
    }

    [Fact]
    public void TheBallBreaksBlocsAndScoresABonusWorksTheLastBallLostLosesClearingWins()
    {
        var handler = ArkanoidScene(0);
        TapToStart();
        var common = CommonMiniGameHandler.Instance;

        // Level 0's pattern: six full rows of 13, silver on top.
        Assert.Equal(78, Object.FindObjectsOfType<ArkanoidBloc>().Length);
        Assert.Equal(13, Blocs(ArkanoidBlocType.Silver).Count);
        Assert.Equal(13, Blocs(ArkanoidBlocType.Green).Count);

        // The finger moves the racket with the held ball; lifting it launches the ball up, slow
        // while no finger drags the racket.
        TapAndLaunch(1.2f);
        var racket = handler.ArkanoidRacket;
        Assert.Equal(1.2f, racket.transform.position.x, 3);
        Assert.True(handler.BallLaunched);
        var ball = handler.StartArkanoidBall;
        Assert.Equal(Vector2.up * ArkanoidBall.IdleSpeed, ball.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(1, handler.BallsCount);

        // Red 50 at combo 0, yellow 40 x 1; silver holds the first hit and breaks on the second
        // for 100 x 2.
        Hit(ball, Blocs(ArkanoidBlocType.Red)[0]);
        Hit(ball, Blocs(ArkanoidBlocType.Yellow)[0]);
        Assert.Equal(90f, common.Score);
        var silver = Blocs(ArkanoidBlocType.Silver)[0];
        Hit(ball, silver);
        Assert.True(silver);
        Assert.Equal(90f, common.Score);
        Assert.Equal(silver.BrokenSprites[2], silver.BrokenSpriteRenderer.sprite);
        Hit(ball, silver);
        Assert.False(silver);
        Assert.Equal(290f, common.Score);
        Assert.Equal(3, handler.Combo);
        Assert.Equal("290 X 3", handler.ScoreLabel.text);

        // Back on the racket's right half: the combo ends and the ball leaves to the right.
        ball.transform.position = racket.transform.position + new Vector3(0.25f, 0.2f, 0);
        ball.SendMessage("OnCollisionEnter2D", new Collision2D(racket.GetComponent<Collider2D>()));
        Assert.Equal(0, handler.Combo);
        Assert.Equal(new Vector2(0.25f, 1f).normalized * ArkanoidBall.IdleSpeed, ball.GetComponent<Rigidbody2D>().velocity);

        // Greens break until a bonus drops at the last one broken; it falls and the racket takes it.
        ArkanoidBonus bonus = null;
        foreach (var green in Blocs(ArkanoidBlocType.Green))
        {
            Hit(ball, green);
            bonus = Object.FindObjectOfType<ArkanoidBonus>();
            if (bonus != null)
                break;
        }
        Assert.NotNull(bonus);
        float y = bonus.transform.position.y;
        FrameDriver.Step();
        Assert.True(bonus.transform.position.y < y);
        var type = bonus.BonusType;
        bonus.SendMessage("OnTriggerEnter2D", racket.GetComponent<Collider2D>());
        FrameDriver.Step();
        Assert.False(bonus);
        Assert.Equal(ArkanoidBonusType.MultiBalls, type);
        Assert.Equal(3, handler.BallsCount);
        Assert.Equal(2, Object.FindObjectsOfType<ArkanoidBall>().Count(b => b != ball && b.GetComponent<Rigidbody2D>().velocity.y > 0));

        // One ball lost of three costs nothing.
        ball.transform.position = new Vector3(0, -6, 0);
        FrameDriver.Step();
        Assert.Equal((2, 3), (handler.BallsCount, handler.RemainingLife()));

        // Each fall of the last ball in play costs a life and a new ball waits on the racket; the third
        // loses, and the retry is offered.
        DropBalls();
        Assert.Equal(2, handler.RemainingLife());
        Assert.False(handler.BallLaunched);
        Assert.Equal(2, handler.LifeUI.Count(l => l.activeSelf));
        TapAndLaunch(0);
        DropBalls();
        TapAndLaunch(0);
        DropBalls();
        Assert.Equal(0, handler.RemainingLife());
        Assert.True(FrameDriver.RunUntil(() => Object.FindObjectOfType<RelaunchHandler>() != null, 90));
        Assert.True(handler.IsGameOver());
        Assert.Null(Object.FindObjectOfType<MiniGameEndDialogController>());

        // Paid with gems, the game goes on with one life; the last bloc broken wins, and the
        // coins for the full level are added.
        User.Instance.Gems = PetSettingsHandler.Instance.PetSettings.MiniGameContinueGemCost;
        Object.FindObjectOfType<RelaunchHandler>().PayGems();
        TapToStart();
        FrameDriver.Run(30);
        Assert.False(handler.IsGameOver());
        Assert.Equal(1, handler.RemainingLife());
        TapAndLaunch(0);
        ball = handler.StartArkanoidBall;
        long coins = common.Coins;
        foreach (var bloc in Object.FindObjectsOfType<ArkanoidBloc>())
            while (bloc)
                Hit(ball, bloc);
        Assert.True(FrameDriver.RunUntil(() => Object.FindObjectOfType<MiniGameEndDialogController>() != null, 90));
        var dialog = Object.FindObjectOfType<MiniGameEndDialogController>();
        Assert.True(dialog.Win);
        Assert.Equal(1f, dialog.LevelCompletion);
        Assert.Equal(coins + 30, common.Coins);
    }
}
