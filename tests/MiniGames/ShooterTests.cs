using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ShooterTests : ArcadeScene
{
    private const int ShooterId = 3;

    /// <summary>
    /// The Shooter scene: handler, board with its wave controller, pet with its bullet pool and
    /// input, and the prefabs they spawn. Normal waves draw from patterns; the boss wave plays the
    /// boss pattern.
    /// </summary>
    private static void ShooterScene(int level, List<ShooterPattern> patterns, ShooterPattern boss, bool bonus)
    {
        var game = Inactive("ShooterGameHandler");
        var handler = Wire(game.AddComponent<ShooterGameHandler>());
        handler.UIRootVersus = Wire(Child(game, "Versus").AddComponent<VersusUIRoot>());
        Child(handler.PetView, "Pet", typeof(PetAnimationHandler)).GetComponent<PetAnimationHandler>().NeedPetData = false;
        handler.ShieldPrefab = Prefab("Shield", typeof(SpriteRenderer), typeof(Animator), typeof(ShooterShieldBonus));
        handler.ShieldFreezPrefab = Prefab("FreezeShield", typeof(SpriteRenderer), typeof(Animator), typeof(ShooterShieldBonus));
        handler.EnemyBulletPrefab = Obstacle("EnemyBullet", RunnerContentType.EnemyBullet, new Vector2(0.2f, 0.4f));
        handler.ExplosionPrefab = Prefab("Explosion");

        var boardGo = Inactive("ShooterBoard");
        var board = boardGo.AddComponent<ShooterBoard>();
        var asteroid = Body("Asteroid", Vector2.one, false, typeof(RunnerObstacle));
        board.AsteroidPrefabs = new List<GameObject> { asteroid, asteroid, asteroid };
        board.BonusPrefab = new List<GameObject>();
        if (bonus)
        {
            var shield = Obstacle("ShieldBonus", RunnerContentType.Bonus, Vector2.one);
            shield.GetComponent<RunnerObstacle>().BonusType = ShooterBonusType.Invincincibility;
            board.BonusPrefab.Add(shield);
        }
        board.CoinPrefab = Obstacle("Coin", RunnerContentType.Coin, new Vector2(0.5f, 0.5f));
        board.DecoPrefab = Prefab("Deco", typeof(SpriteRenderer), typeof(RunnerObstacle));
        board.CloudPrefab = Prefab("Cloud", typeof(SpriteRenderer), typeof(RunnerObstacle));
        board.CloudPrefab.GetComponent<RunnerObstacle>().ContentType = RunnerContentType.Cloud;
        var rebound = Monster<ShooterMonster>(4).gameObject;
        rebound.AddComponent<MonsterRebound>();
        board.MonstersPrefab = new List<GameObject> { Monster<ShooterMonster>(4).gameObject, Monster<MonsterStatic>(1000).gameObject, rebound };
        var bossMonster = Monster<ShooterBoss1>(12);
        bossMonster.shootTimer = 1000;
        board.BossesPrefab = new List<GameObject> { bossMonster.gameObject };

        var waves = Child(boardGo, "Waves").AddComponent<ShooterWaveControler>();
        waves.Patterns = patterns;
        waves.BossesPattern = new List<ShooterPattern> { boss };
        waves.ProgressBar = Wire(Child(boardGo, "Progress").AddComponent<ShooterProgress>());
        waves.ProgressBar.CheckPoints = Enumerable.Range(0, 5).Select(i => Child(waves.ProgressBar.gameObject, "Check" + i)).ToList();
        board.WaveControler = waves;

        var petGo = Inactive("ShooterPet");
        petGo.AddComponent<BoxCollider2D>();
        var pet = Wire(petGo.AddComponent<ShooterPet>());
        petGo.AddComponent<RunnerInputManager>().StartPos = new Vector3(0, -7, 0);
        pet.PetAnimationHandler = Child(petGo, "Anim").AddComponent<PetAnimationHandler>();
        pet.PetAnimationHandler.NeedPetData = false;
        pet.HyperLightSpeedFX = Prefab("HyperLight", typeof(Animator));
        var bullets = new GameObject("Bullets").AddComponent<GameObjectPooler>();
        bullets.PooledObject = Body("Bullet", new Vector2(0.2f, 0.5f), true, typeof(ShooterBullet));
        bullets.PooledObject.GetComponent<ShooterBullet>().DestroyFX = Prefab("BulletFX");
        pet.BulletObjectPooler = bullets;

        boardGo.SetActive(true);
        game.SetActive(true);
        petGo.SetActive(true);
        MiniGameScene(ShooterId, level, game);
    }

    private static GameObject Obstacle(string name, RunnerContentType type, Vector2 size)
    {
        var go = Body(name, size, true, typeof(RunnerObstacle));
        var obstacle = go.GetComponent<RunnerObstacle>();
        obstacle.ContentType = type;
        obstacle.Destroyed = true;
        return go;
    }

    /// <summary>
    /// A monster prefab: trigger box, visual with its material, shield, clip and death effect.
    /// </summary>
    private static T Monster<T>(int life) where T : ShooterMonster
    {
        var go = Body(typeof(T).Name, Vector2.one, true);
        var monster = go.AddComponent<T>();
        monster.lifePoint = life;
        monster.Visual = Child(go, "Visual", typeof(MeshRenderer));
        monster.Visual.GetComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
        monster.Shield = Child(go, "Shield");
        Child(go, "Clip", typeof(GAF.Core.GAFBakedMovieClip));
        monster.DieFX = Prefab("DieFX");
        return monster;
    }

    private static ShooterMonsterSpawnInfo At(float x, float y, int id = 0, bool boss = false, bool shielded = false)
    {
        return new ShooterMonsterSpawnInfo { Position = new Vector2(x, y), MonsterId = id, IsBoss = boss, Shielded = shielded };
    }

    private static ShooterPattern Pattern(int difficulty, params ShooterMonsterSpawnInfo[] monsters)
    {
        return new ShooterPattern { Difficulty = difficulty, Monsters = monsters.ToList() };
    }

    private static ShooterPet Pet
    {
        get { return ShooterPet.Instance; }
    }

    /// <summary>
    /// The player: drags the pet under a falling bonus, else under the first hittable monster
    /// (shielded ones last), never under an enemy shot on its way down. The finger stays on the
    /// screen.
    /// </summary>
    private static bool Play(System.Func<bool> done, int maxFrames, System.Action eachFrame = null)
    {
        for (int i = 0; i < maxFrames && !done(); i++)
        {
            Vector3 pet = Pet.transform.position;
            var bonus = Object.FindObjectsOfType<RunnerObstacle>()
                .FirstOrDefault(o => o.ContentType == RunnerContentType.Bonus && o.transform.position.y > pet.y);
            var monster = Object.FindObjectsOfType<ShooterMonster>()
                .Where(m => m.IsAlive() && m.GetComponent<BoxCollider2D>().enabled)
                .OrderBy(m => m.IsInvulnerable).FirstOrDefault();
            float? aim = bonus != null ? bonus.transform.position.x : monster != null ? monster.transform.position.x : (float?)null;
            bool shotAbove = aim.HasValue && Object.FindObjectsOfType<RunnerObstacle>().Any(o => o.ContentType == RunnerContentType.EnemyBullet
                && o.transform.position.y > pet.y - 1 && Mathf.Abs(o.transform.position.x - aim.Value) < 1);
            if (aim.HasValue && !shotAbove && Mathf.Abs(aim.Value - pet.x) > 0.05f)
            {
                Finger(pet, TouchPhase.Began);
                Step();
                Finger(new Vector3(aim.Value, pet.y, 0), TouchPhase.Moved);
            }
            Step();
            if (eachFrame != null)
                eachFrame();
        }
        return done();
    }

    [Fact]
    public void DraggedPetClearsTheLevelsWavesAndBossAndWins()
    {
        var pair = Pattern(1, At(0.25f, 0.7f), At(0.75f, 0.7f));
        var far = Pattern(9, At(0.5f, 0.7f, 1));
        var boss = Pattern(1, At(0.5f, 0.75f, 0, boss: true), At(0.2f, 0.6f, 0, shielded: true), At(0.8f, 0.6f, 0, shielded: true));
        ShooterScene(1, new List<ShooterPattern> { pair, far }, boss, bonus: true);
        TapToStart();
        var common = CommonMiniGameHandler.Instance;

        // The pet flies in to its place, then follows the finger's drag.
        var input = Pet.GetComponent<RunnerInputManager>();
        Assert.True(StepUntil(() => input.Started, 60));
        Assert.Equal(new Vector3(0, -4, 0), Pet.transform.position);
        Finger(Pet.transform.position, TouchPhase.Began);
        Step();
        Finger(Pet.transform.position + new Vector3(1.5f, 0.5f, 0), TouchPhase.Moved);
        Step();
        Step();
        Assert.Equal(1.5f, Pet.transform.position.x, 3);
        Assert.Equal(-3.5f, Pet.transform.position.y, 3);

        // A kill scores 10 times the combo, which the kill raises first.
        var seen = new HashSet<ShooterMonster>(ReferenceEqualityComparer.Instance);
        System.Action track = () => seen.UnionWith(Object.FindObjectsOfType<ShooterMonster>());
        Assert.True(Play(() => common.Score > 0, 400, track));
        Assert.Equal(20f, common.Score);
        Assert.Equal(2, ShooterGameHandler.Instance.Combo);

        // The bonus dropped after the speed burst gives the pet its shield.
        Assert.True(Play(() => Pet.HasShield, 100, track));

        // Four waves of three patterns of the level's difficulty, then the boss's.
        Assert.True(Play(() => Object.FindObjectOfType<ShooterBoss1>() != null, 3000, track));
        Assert.Equal(new[] { 24, 0 }, new[] { seen.Count(m => !m.IsInvulnerable && !(m is ShooterBoss1)), seen.Count(m => m is MonsterStatic) });
        Assert.Equal((4 + 1 / 5f) / 5f, ShooterBoard.Instance.GetCompletion(), 3);

        // Shots bounce off the shielded escorts; killing the boss takes them along, each scored.
        var bossMonster = Object.FindObjectOfType<ShooterBoss1>();
        var escorts = Object.FindObjectsOfType<ShooterMonster>().Where(m => m.IsInvulnerable).ToList();
        Assert.Equal(2, escorts.Count);
        Assert.True(Play(() => !bossMonster.IsAlive(), 600));
        float score = common.Score, squash = 1;
        Assert.False(Play(() => false, 45, () => squash = Mathf.Min(squash, escorts.Min(e => e.Shield.transform.localScale.x))));
        Assert.True(squash < 1);
        Assert.All(escorts, e => Assert.True(e != null && e.IsAlive()));
        Assert.True(Play(() => bossMonster == null, 100));
        Assert.All(escorts, e => Assert.True(e == null));
        // The combo ran out during the boss's death throes: the boss scores 20, the escorts 30, 40.
        Assert.Equal(score + 20 + 30 + 40, common.Score);

        // The fifth wave over, the game is won and the end dialog shows the game's result.
        Assert.True(Play(() => ShooterGameHandler.Instance.IsGameOver(), 100));
        Assert.True(StepUntil(() => Object.FindObjectOfType<MiniGameEndDialogController>() != null, 200));
        var dialog = Object.FindObjectOfType<MiniGameEndDialogController>();
        Assert.True(dialog.Win);
        Assert.Equal((long)common.Score, dialog.Score);
        Assert.Equal(1f, dialog.LevelCompletion);
        Assert.Equal(common.Coins, dialog.Coins);
    }

    [Fact]
    public void MonsterShotsTakeThePetsLivesAndTheLastEndsTheGame()
    {
        var sniper = Pattern(0, At(0.5f, 0.7f, 1));
        ShooterScene(0, new List<ShooterPattern> { sniper }, sniper, bonus: false);
        TapToStart();
        Assert.True(StepUntil(() => Pet.GetComponent<RunnerInputManager>().Started, 60));

        // The pet stays under a monster it cannot kill: each of its shots takes a life.
        Finger(Pet.transform.position, TouchPhase.Began);
        var lives = new List<int>();
        Assert.True(StepUntil(() =>
        {
            if (lives.Count == 0 || lives[lives.Count - 1] != Pet.Life)
                lives.Add(Pet.Life);
            return CommonMiniGameHandler.Instance.IsGameOver();
        }, 900));
        Assert.Equal(new[] { 4, 3, 2, 1, 0 }, lives);
        Assert.Equal(0f, CommonMiniGameHandler.Instance.Score);

        // The pet blows up, then the first loss offers to play on.
        Assert.True(StepUntil(() => Object.FindObjectOfType<RelaunchHandler>() != null, 150));
        Assert.False(Pet.gameObject.activeSelf);
    }

    [Fact]
    public void AReboundingMonsterHeadingUpAndLeftMovesUpAndLeft()
    {
        var rebound = Pattern(0, At(0.5f, 0.5f, 2));
        ShooterScene(0, new List<ShooterPattern> { rebound }, rebound, bonus: false);
        TapToStart();

        // Spawned, it draws its heading at its first frame; from this seed, left and up.
        Assert.True(StepUntil(() => Object.FindObjectOfType<MonsterRebound>() != null, 900));
        var monster = Object.FindObjectOfType<MonsterRebound>().transform;
        Random.InitState(7);

        // Once down in place and hittable, it roams: up and left by the same step, z unchanged.
        Assert.True(StepUntil(() => monster.GetComponent<BoxCollider2D>().enabled, 300));
        var before = monster.position;
        Step();
        var step = monster.position - before;
        Assert.True(step.x < 0 && step.y > 0);
        Assert.Equal(-step.x, step.y, 4);
        Assert.Equal(before.z, monster.position.z);
    }
}
