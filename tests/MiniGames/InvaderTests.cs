/*
 * Tests of the Invader mini game, built on the shared ArcadeScene helpers. InvaderScene builds the
 * handler, ground, pet, pools and prefabs while they are inactive, wires them, then activates them
 * and registers the game through MiniGameScene. Each test calls TapToStart, then waits for the
 * pet's Started flag plus one more Step; only after that are the monsters and defence blocs in the
 * scene. Play moves a simulated finger once per frame and then runs a callback, so checks see the
 * state after that frame. The monster life and shot cooldown arguments choose the scenario:
 * one-life monsters can be cleared, while a life of 1000 keeps every monster alive through the
 * run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class InvaderTests : ArcadeScene
{
    private const int InvaderId = 4;

    /// <summary>
    /// The Invader scene: handler with the monster and defence spawns, the monsters' bullet pool and
    /// the prefabs it places, the pet on its ground with its own bullet pool and input. Monsters
    /// hold their fire unless shotCoolDown is given.
    /// </summary>
    private static void InvaderScene(int level, int monsterLife, float shotCoolDown = 1000)
    {
        var game = Inactive("InvaderGameHandler");
        var handler = game.AddComponent<InvaderGameHandler>();
        handler.VersusUiRoot = Wire(Child(game, "Versus").AddComponent<VersusUIRoot>());
        handler.DefenseSpawn = new GameObject("Defenses").transform;
        handler.DefenseSpawn.position = new Vector3(0, -2, 0);
        handler.MonstersSpawn = new GameObject("Monsters").transform;
        // The tests follow this transform's position to measure the grid's sway and its 0.25 steps
        // down.
        handler.MonstersSpawn.position = new Vector3(1.125f, 1.1f, 0);
        handler.InvaderdefenseBlockPrefab = Body("Bloc", new Vector2(0.5f, 0.5f), false, typeof(InvaderBloc));
        handler.MonstersPrefab = Enumerable.Range(0, 6).Select(i => Monster(i, monsterLife)).ToList();
        handler.BonusPrefab = new List<InvaderBonusGO> { Bonus(InvaderBonusType.Life), Bonus(InvaderBonusType.Speed) };
        handler.BulletObjectPooler = Pool("MonsterShot");
        handler.CoinPrefab = Body("Coin", new Vector2(0.3f, 0.3f), true, typeof(RewardCoin));
        handler.CoinPrefab.GetComponent<RewardCoin>().destroyFX = Prefab("CoinFX");
        handler.SpecialMonsterPrefab = Body("Special", new Vector2(2, 0.5f), true, typeof(InvaderMonsterSpecial));
        handler.SpecialMonsterPrefab.transform.position = new Vector3(3.5f, 4.7f, 0);
        handler.SpecialMonsterPrefab.GetComponent<InvaderMonsterSpecial>().Score = 50;
        // Min and max are set equal, so the monsters' shot interval is fixed rather than drawn
        // from a range.
        handler.ShootCoolDownMin = handler.ShootCoolDownMax = shotCoolDown;
        handler.SpecialCoolDownMin = 3;
        handler.SpecialCoolDownMax = 5;
        Wire(handler);

        var ground = new GameObject("Ground", typeof(BoxCollider2D), typeof(InvaderGround));
        ground.transform.position = new Vector3(0, -3, 0);
        ground.GetComponent<BoxCollider2D>().size = new Vector2(6, 0.1f);

        var petGo = Inactive("InvaderPet");
        petGo.AddComponent<BoxCollider2D>();
        var pet = petGo.AddComponent<InvaderPet>();
        petGo.AddComponent<InvaderInputManager>();
        pet.BulletObjectPooler = Pool("PetShot");
        pet.shootFX = Child(petGo, "ShootFX", typeof(ParticleSystem), typeof(ShakeCameraController)).GetComponent<ParticleSystem>();
        pet.PetAnimationHandler = Child(petGo, "Anim").AddComponent<PetAnimationHandler>();
        pet.PetAnimationHandler.NeedPetData = false;
        pet.Lights = new List<GameObject> { Child(petGo, "Light") };
        pet.Visual = Child(petGo, "Visual", typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        pet.Ground = ground;
        Wire(pet);

        Wire(new GameObject("InvaderUI").AddComponent<InvaderUI>());
        game.SetActive(true);
        petGo.SetActive(true);
        MiniGameScene(InvaderId, level, game);
    }

    private static GameObjectPooler Pool(string shot)
    {
        // The pool object is named after the shot, for example "PetShots".
        var pool = new GameObject(shot + "s").AddComponent<GameObjectPooler>();
        pool.PooledObject = Body(shot, new Vector2(0.2f, 0.4f), true, typeof(InvaderBullet));
        return pool;
    }

    /// <summary>
    /// Monster of type i: worth 10 points per type step, one coin; type 1 drops a bonus.
    /// </summary>
    private static GameObject Monster(int type, int life)
    {
        var go = Body("Monster" + type, Vector2.one, true);
        var monster = go.AddComponent<InvaderMonster>();
        // Type 0 is worth 10 and type 5 is worth 60. The level 1 test adds these scores up to get
        // its expected total.
        monster.Score = 10 * (type + 1);
        monster.LifePoint = life;
        // The level 1 test expects four of its 22 monsters to have this flag set.
        monster.GiveBonus = type == 1;
        monster.explosionFX = Prefab("Explosion");
        monster.Shield = Child(go, "Shield");
        Child(go, "Clip", typeof(GAF.Core.GAFBakedMovieClip));
        return go;
    }

    private static InvaderBonusGO Bonus(InvaderBonusType type)
    {
        var bonus = Body(type + "Bonus", new Vector2(0.5f, 0.5f), true, typeof(InvaderBonusGO)).GetComponent<InvaderBonusGO>();
        bonus.BonusType = type;
        bonus.destroyFX = Prefab("BonusFX");
        return bonus;
    }

    /// <summary>
    /// The player: holds a finger beside the pet on the side of its aim (a falling bonus, else a
    /// special monster, ahead of it by the shot's flight, else the nearest monster) until the pet
    /// is under it.
    /// </summary>
    private static bool Play(System.Func<bool> done, int maxFrames, System.Action eachFrame)
    {
        for (int i = 0; i < maxFrames && !done(); i++)
        {
            Vector3 pet = InvaderPet.Instance.transform.position;
            // A falling bonus comes first in the aim order, then a special monster, then the
            // nearest monster.
            var bonus = Object.FindObjectsOfType<InvaderBonusGO>().FirstOrDefault();
            // A special monster at x of -2 or less is ignored as a target.
            var special = Object.FindObjectsOfType<InvaderMonsterSpecial>().FirstOrDefault(s => s.transform.position.x > -2);
            var monster = Object.FindObjectsOfType<InvaderMonster>().OrderBy(m => Mathf.Abs(m.transform.position.x - pet.x)).FirstOrDefault();
            float? aim = null;
            if (bonus != null)
                aim = bonus.transform.position.x;
            else if (special != null)
                aim = special.transform.position.x - special.Speed * (special.transform.position.y - pet.y) / 10f;
            else if (monster != null)
                aim = monster.transform.position.x;
            // Within 0.1 of the aim the touches are cleared, so the pet stops under its target.
            if (aim.HasValue && Mathf.Abs(aim.Value - pet.x) > 0.1f)
                Finger(new Vector3(aim.Value + 0.55f * Mathf.Sign(aim.Value - pet.x), pet.y, 0), TouchPhase.Moved);
            else
                Input.SetTouches();
            Step();
            eachFrame();
        }
        return done();
    }

    [Fact]
    public void PetShootsTheDescendingPatternDownWithSpecialsAndBonusesAndWins()
    {
        // Level 1 with one-life monsters that never fire, so the pet can clear the whole grid.
        InvaderScene(1, 1);
        TapToStart();
        var handler = InvaderGameHandler.Instance;
        var common = CommonMiniGameHandler.Instance;

        // The pet slides in; then the level's pattern and defences are placed.
        Assert.True(StepUntil(() => InvaderPet.Instance.Started, 90));
        Step();
        var monsters = Object.FindObjectsOfType<InvaderMonster>();
        Assert.Equal(22, monsters.Length);
        Assert.Equal(4, monsters.Count(m => m.GiveBonus));
        // One defence bloc is expected for each non-zero entry of level 1's pattern.
        Assert.Equal(InvaderBlocPatterns.Blocs[1].Cast<byte>().Count(b => b > 0), InvaderBloc.Count);
        // The grid's total score is taken before any kill, while every monster still exists.
        int gridScore = monsters.Sum(m => m.Score);

        // The grid sways and steps down 0.25 at each edge; every kill scores the monster's points,
        // a special monster's too; a life bonus adds a life, a speed bonus speeds the shots up.
        var spawn = handler.MonstersSpawn;
        float startX = spawn.position.x, lastY = spawn.position.y;
        int drops = 0;
        bool swayed = false;
        // The sets compare entries by reference, so an object keeps its own entry even after it is
        // destroyed and compares equal to null.
        var specials = new HashSet<InvaderMonsterSpecial>(ReferenceEqualityComparer.Instance);
        var bonuses = new HashSet<InvaderBonusGO>(ReferenceEqualityComparer.Instance);
        var picked = new HashSet<InvaderBonusGO>(ReferenceEqualityComparer.Instance);
        Assert.True(Play(() => handler.IsGameOver(), 3000, () =>
        {
            // Once the spawn transform is destroyed, the per-frame checks stop.
            if (spawn == null)
                return;
            swayed |= Mathf.Abs(spawn.position.x - startX) > 0.3f;
            if (spawn.position.y < lastY)
            {
                // Each descent must be exactly 0.25 below the last recorded height.
                Assert.Equal(lastY - 0.25f, spawn.position.y, 3);
                lastY = spawn.position.y;
                drops++;
            }
            specials.UnionWith(Object.FindObjectsOfType<InvaderMonsterSpecial>());
            // A bonus that has vanished and was not handled yet counts as picked up. Its type is
            // still readable on the destroyed object.
            foreach (var bonus in bonuses.Where(b => b == null && !picked.Contains(b)).ToList())
            {
                // After a speed bonus the pet's shot countdown must be 0.5. After the first life
                // bonus the handler must show 5 lives.
                if (bonus.BonusType == InvaderBonusType.Speed)
                    Assert.Equal(0.5f, InvaderPet.Instance.BaseShootCountdown);
                else if (!picked.Any(b => b.BonusType == InvaderBonusType.Life))
                    Assert.Equal(5, handler.Life);
                picked.Add(bonus);
            }
            // Bonuses are added only after the check, so one seen this frame is checked on a later
            // frame, once it is gone.
            bonuses.UnionWith(Object.FindObjectsOfType<InvaderBonusGO>());
        }));
        Assert.True(swayed);
        Assert.True(drops > 0);
        // Every special monster seen and then destroyed counts as a kill.
        int specialKills = specials.Count(s => s == null);
        Assert.True(specialKills > 0);
        Assert.Contains(picked, b => b.BonusType == InvaderBonusType.Life);
        Assert.Contains(picked, b => b.BonusType == InvaderBonusType.Speed);
        // Each special kill adds the 50 points set on the special prefab.
        Assert.Equal(gridScore + 50 * specialKills, common.Score);

        // All monsters down: a win, with the whole level completed.
        Assert.True(StepUntil(() => Object.FindObjectOfType<MiniGameEndDialogController>() != null, 150));
        var dialog = Object.FindObjectOfType<MiniGameEndDialogController>();
        Assert.True(dialog.Win);
        Assert.Equal(gridScore + 50 * specialKills, dialog.Score);
        Assert.Equal(1f, dialog.LevelCompletion);
    }

    [Fact]
    public void MonstersReachingTheDefenceLineEndTheGame()
    {
        // Monsters with 1000 life outlast every shot, so only the descent can end this game.
        InvaderScene(0, 1000);
        TapToStart();
        var handler = InvaderGameHandler.Instance;
        Assert.True(StepUntil(() => InvaderPet.Instance.Started, 90));
        Step();
        var monsters = Object.FindObjectsOfType<InvaderMonster>();
        // The lowest monster height is taken before any descent.
        float lowest = monsters.Min(m => m.transform.position.y);

        // Shots only dent the monsters; the grid comes down until one reaches the defences' line.
        Assert.True(StepUntil(() => handler.IsGameOver(), 3000));
        float descent = lowest - monsters.Min(m => m.transform.position.y);
        // The grid comes down the gap to the defence line, rounded up to whole 0.25 steps. For
        // example, a lowest monster at 0.1 above a line at -2 gives 8.4 steps, rounded up to 9, so
        // a descent of 2.25.
        Assert.Equal(Mathf.Ceil((lowest - handler.DefenseSpawn.position.y) / 0.25f) * 0.25f, descent, 3);
        // Unity's null check confirms that no monster was destroyed.
        Assert.All(monsters, m => Assert.True(m != null));

        // A loss: nothing killed, and the first loss offers to play on.
        Assert.True(StepUntil(() => Object.FindObjectOfType<RelaunchHandler>() != null, 90));
        Assert.False(InvaderPet.Instance.gameObject.activeSelf);
        Assert.Equal(0f, CommonMiniGameHandler.Instance.Score);
        Assert.Equal(0f, CommonMiniGameHandler.Instance.LevelCompletion);
        // After this first loss the handler's life count must read 4.
        Assert.Equal(4, handler.Life);
    }

    [Fact]
    public void MonsterShotsHitThePetAndTheLastLifeLostEndsTheGame()
    {
        // A 0.3 cooldown keeps monster shots coming often enough to take every life.
        InvaderScene(0, 1000, 0.3f);
        TapToStart();
        var handler = InvaderGameHandler.Instance;
        var lives = new List<short>();
        // The handler is subscribed before play, so each life change is recorded in order.
        handler.OnLifeChanged += life => lives.Add(life);

        // The pet stays under the nearest monster; every monster shot that reaches it costs a life.
        Assert.True(Play(() => handler.IsGameOver(), 3000, () => { }));
        Assert.Equal(new short[] { 3, 2, 1, 0 }, lives);
        // The game ended from shots and not from the descent, since the monsters stayed more than
        // 0.5 above the defence line.
        Assert.True(Object.FindObjectsOfType<InvaderMonster>().Min(m => m.transform.position.y) > handler.DefenseSpawn.position.y + 0.5f);
        Assert.True(StepUntil(() => Object.FindObjectOfType<RelaunchHandler>() != null, 90));
    }

    [Fact]
    public void AMonsterHitTwiceAsItDiesIsKilledAndScoredOnce()
    {
        InvaderScene(0, 1);
        TapToStart();
        Assert.True(StepUntil(() => InvaderPet.Instance.Started, 90));
        Step();

        // Two shots reach a one-life monster in the same frame: one kill, its points counted once.
        var monster = Object.FindObjectsOfType<InvaderMonster>().OrderByDescending(m => m.transform.position.y).First();
        float score = CommonMiniGameHandler.Instance.Score;
        // Both hits land before any frame runs, which is the same-frame case under test.
        monster.Hit();
        monster.Hit();
        // Two frames give the destruction time to finish before the checks.
        Step();
        Step();
        Assert.True(monster == null);
        // The monster's score is still readable on the destroyed object, and it must be added only
        // once.
        Assert.Equal(score + monster.Score, CommonMiniGameHandler.Instance.Score);
    }
}
