/*
 * Controls the player's pet in the shooter. It fires automatically on a 0.1-second cooldown,
 * handles coins, bonuses, walls and enemy bullets through 2D trigger contacts, and tracks life,
 * shield and active bonuses. Collected bonuses are built by ShooterBonus, started at once and
 * stored by type. Update ticks them and removes finished ones, noting when each ended. Damage is
 * absorbed first by a shield; otherwise it costs a life and 500 score. Short invincibility windows
 * follow either case, and life changes reach listeners as old and new values.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShooterPet : MonoBehaviour
{
    private const float ShootBonusCountdown = 10f;

    /// <summary>
    /// Set by the first pet to wake. Any later copy destroys itself in Awake.
    /// </summary>
    public static ShooterPet Instance;

    public GameObjectPooler BulletObjectPooler;
    public float Speed { get => _speed; set => _speed = value; }

    public float ShootCountdown = 1f;

    public GameObject InvincibleParticlesGameObject;


    public PetAnimationHandler PetAnimationHandler;

    public Button ShootButton;
    public GameObject Visual;
    public GameObject SateliteRoot;

    public GameObject LeftSatelite;

    public GameObject RightSatelite;


    [Header("FX")] public GameObject coinFX;
    public GameObject EnemyBulletFX;
    public GameObject HyperLightSpeedFX;

    public GameObject MagnetFX;
    public GameObject CollectFX;

    private GameObject _shield;
    public bool HasShield => _shield != null;
    public const int MaxLife = 4;
    private readonly bool _hasShield;


    /// <summary>
    /// Holds one entry per bonus type, so collecting a type that is already active refreshes it
    /// instead of stacking.
    /// </summary>
    private readonly Dictionary<ShooterBonusType, ShooterBonus> ActiveBonuses =
        new Dictionary<ShooterBonusType, ShooterBonus>();

    /// <summary>
    /// Finished types are gathered here and removed after the loop, because the dictionary cannot
    /// change while it is being enumerated.
    /// </summary>
    private readonly List<ShooterBonusType> _bonusToClear = new List<ShooterBonusType>();
    private bool _invincible;
    private bool _localInvincible;

    private float _shootTimer;


    private float _speed = 20f;
    /// <summary>
    /// Holds the Time.time at which each bonus type last left the active set. GetBonusTime reports
    /// -1 for a type that has never finished.
    /// </summary>
    private Dictionary<ShooterBonusType, float> _lastBonusTime = new Dictionary<ShooterBonusType, float>();

    public delegate void OnLifeChange(short oldLife, short newLife);

    [HideInInspector] public short Life = (short) MaxLife;

    public event OnLifeChange OnLifeChanged;


    /// <summary>
    /// True during either the settable invincibility or the local grace period. The setter writes
    /// only the former, so it cannot cut short a blink or the post-shield grace.
    /// </summary>
    public bool Invincible
    {
        get => _invincible || _localInvincible;
        set => _invincible = value;
    }

    /// <summary>
    /// Does nothing if a shield already exists. Otherwise it instantiates the freeze or classic
    /// prefab, records the type on the shield, and parents it at the pet's center offset by
    /// Vector3.back.
    /// </summary>
    public void SpawnShield(ShieldType type)
    {
        Debug.Log($"shield={_shield}");
        if (_shield != null)
            return;
        Debug.Log("new shield !");
        switch (type)
        {
            default:
                _shield = Object.Instantiate(ShooterGameHandler.Instance.ShieldPrefab);
                break;
            case ShieldType.FREEZE:
                _shield = Object.Instantiate(ShooterGameHandler.Instance.ShieldFreezPrefab);
                break;
        }

        var shield = _shield.GetComponent<ShooterShieldBonus>();
        shield.type = type;

        _shield.transform.SetParent(transform);
        _shield.transform.localPosition = Vector3.zero + Vector3.back;
    }

    public void SpawnHyperLight()
    {
        Debug.Log("new shield !");

        InvincibleParticlesGameObject = Object.Instantiate(HyperLightSpeedFX);
        InvincibleParticlesGameObject.transform.SetParent(transform);
        InvincibleParticlesGameObject.transform.localScale = Vector3.one;
        InvincibleParticlesGameObject.transform.localPosition = Vector3.zero + Vector3.back;
    }

    public void SetMagnetActive(bool active)
    {
        MagnetFX.SetActive(active);
    }


    private void Awake()
    {
        if (Instance != null)
        {
            Object.Destroy(gameObject);
            return;
        }

        Instance = this;
        // Satellites start at zero scale until a Shoot bonus grows them.
        SateliteRoot.transform.localScale = Vector3.zero;
    }

    private void Start()
    {
        PetAnimationHandler.Enabled = true;
        PetAnimationHandler.UpdateStaticAnim();
        PetAnimationHandler.ResetStaticAnim();
    }

    void OnDestroy()
    {
        StopAllCoroutines();
    }

    public void AddCoinFeedback()
    {
        var go = Instantiate(coinFX);
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Listeners receive the old life and the new value before it is stored.
    /// </summary>
    public void ChangeDefaultLife(int maxLife)
    {
        if (OnLifeChanged != null)
            OnLifeChanged.Invoke(Life, (short) maxLife);
        Life = (short) maxLife;
    }

    private void Update()
    {
        // While the game is ending or the wave controller waits, nothing fires and bonus timers
        // pause.
        if (ShooterGameHandler.Instance.IsEnding() ||
            ShooterBoard.Instance.WaveControler.state == WaveControlerState.WAIT)
            return;
        // Firing is automatic. Shoot runs every frame and fires whenever the 0.1-second cooldown
        // has elapsed, disabling the button again.
        if (_shootTimer > 0f)
        {
            _shootTimer -= Time.deltaTime;
        }
        else
        {
            ShootButton.interactable = true;
        }

        Shoot();


        // Update returns true for expired bonuses and for infinite ones. Shield, freeze and life
        // bonuses therefore leave the set on the first tick after collection.
        foreach (var pair in ActiveBonuses)
        {
            var bonus = pair.Value;
            if (bonus.Update(this))
                _bonusToClear.Add(bonus.Type);
        }

        // Each finished type gets its end time recorded before it is removed.
        foreach (var type in _bonusToClear)
        {
            if (!_lastBonusTime.ContainsKey(type))
                _lastBonusTime.Add(type, 0f);
            _lastBonusTime[type] = Time.time;

            ActiveBonuses.Remove(type);
        }

        _bonusToClear.Clear();
    }

    /// <summary>
    /// Runs every active end action, such as clearing the magnet or shrinking the satellites, then
    /// empties the set. No end times are recorded here.
    /// </summary>
    public void ClearBonuses()
    {
        foreach (var pair in ActiveBonuses)
        {
            var bonus = pair.Value;
            bonus.OnEnd(this);
        }

        ActiveBonuses.Clear();
    }

    /// <summary>
    /// Ten visibility toggles of 0.05 seconds each make the pet flicker for 0.5 seconds, during
    /// which walls and enemy bullets do no damage.
    /// </summary>
    public IEnumerator MakePetBlink()
    {
        _localInvincible = true;

        for (var i = 0; i < 5; i++)
        {
            Visual.SetActive(false);
            yield return new WaitForSeconds(.05f);
            Visual.SetActive(true);
            yield return new WaitForSeconds(.05f);
        }

        _localInvincible = false;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        var go = other.gameObject;
        var obstacle = go.GetComponent<RunnerObstacle>();
        if (obstacle != null)
        {
            OnContentCollided(obstacle);
            obstacle.OnTouch();
        }
    }

    public void OnContentCollided(RunnerObstacle content)
    {
        // All contacts are ignored once the game is over.
        if (CommonMiniGameHandler.Instance.IsGameOver())
            return;
        switch (content.ContentType)
        {
            case RunnerContentType.Wall:
                if (Invincible)
                    return;
                OnPetDamaged();
                break;
            // The hit effect plays even while invincible; only the damage is skipped.
            case RunnerContentType.EnemyBullet:
                Object.Instantiate(EnemyBulletFX, content.transform.position, Quaternion.identity);
                if (Invincible)
                    return;
                OnPetDamaged();
                break;
            case RunnerContentType.Coin:
                if (AchievementManager.Instance != null)
                {
                    AchievementManager.Instance.UpdateAchievementValue(AchievementEvent.CollectPieces, 1);
                }

                CommonMiniGameHandler.Instance.Coins += 1;
                Pelnerix.OMG.Audio.AudioManager.Play("event:/GAME/Bulb-Attack/GAM_Bulb_Coin");
                Instance.AddCoinFeedback();
                break;
            case RunnerContentType.Bonus:
                AddActiveBonus(content.BonusType);
                break;
        }
    }

    /// <summary>
    /// Life is capped at MaxLife. For example, at 3 it becomes 4 and listeners get (3, 4); at 4
    /// nothing changes and no event fires.
    /// </summary>
    public void OnHeartBonus()
    {
        if (Life >= MaxLife)
            return;
        Life++;
        if (OnLifeChanged != null)
            OnLifeChanged((short) (Life - 1), Life);
    }

    public void OnSpawnSatelite()
    {
        SateliteRoot.transform.localScale = Vector3.zero;

        // Grows the satellites from zero to full size over 0.3 seconds with a bouncing ease.
        DOTween.Sequence().Append(SateliteRoot.transform.DOScale(Vector3.one, .3f)
            .SetEase(Ease.OutBounce, 1.2f, 0f)).Play();
    }

    public void OnDeSpawnSatelite()
    {
        DOTween.Sequence().Append(SateliteRoot.transform.DOScale(Vector3.zero, .3f))
            .Play();
    }

    IEnumerator RemoveInvicible(float time = .5f)
    {
        yield return new WaitForSeconds(time);
        _localInvincible = false;
    }

    /// <summary>
    /// A shield absorbs the hit: it plays its close trigger, runs its own hit handling, fades out
    /// and is dropped, and 0.5 seconds of local invincibility follow. Without a shield, life drops
    /// by one and the pet either blinks or ends the game at zero life.
    /// </summary>
    private void OnPetDamaged()
    {
        if (ShooterGameHandler.Instance.IsGameOver())
            return;

        ShooterGameHandler.Instance.OnPetHit();

        if (_shield != null)
        {
            _shield.GetComponentInChildren<Animator>().SetTrigger("close");

            _shield.GetComponent<ShooterShieldBonus>().OnHit();
            _shield.GetComponent<SpriteRenderer>().DOFade(0, .5f);
            // Drops the shield bonus's entry if it is still present, so the next Invincibility
            // pickup creates and starts a fresh one.
            ActiveBonuses.Remove(ShooterBonusType.Invincincibility);
            _shield = null;

            _localInvincible = true;
            StartCoroutine(RemoveInvicible(.5f));
            return;
        }


        Life--;
        // Score loses 500 but never goes below zero; for example, 300 becomes 0.
        CommonMiniGameHandler.Instance.Score = Mathf.Max(CommonMiniGameHandler.Instance.Score - 500, 0);
        if (OnLifeChanged != null)
            OnLifeChanged.Invoke((short) (Life + 1), Life);
        if (Life <= 0)
        {
            CommonMiniGameHandler.Instance.OnGameOver(false);
        }
        else
        {
            StartCoroutine(MakePetBlink());
        }
    }

    /// <summary>
    /// Does nothing until the cooldown runs out, then restarts it at 0.1 seconds.
    /// </summary>
    private void Shoot()
    {
        if (_shootTimer > 0f)
            return;

        ShootButton.interactable = false;
        _shootTimer = .1f;


        if (ActiveBonuses.ContainsKey(ShooterBonusType.Shoot))
        {
            Pelnerix.OMG.Audio.AudioManager.Play("event:/GAME/Bulb-Attack/GAM_Bulb_ShootTriple");
            // Random values are clamped to 0.8–1 and halved, so each extra bullet leans 0.4 to 0.5
            // units sideways per unit up.
            ShootBullet(Vector3.up + Mathf.Clamp(UnityEngine.Random.value, .8f, 1f) * Vector3.left / 2f);
            ShootBullet(Vector3.up + Mathf.Clamp(UnityEngine.Random.value, .8f, 1f) * Vector3.right / 2f);
        }
        else
        {
            Pelnerix.OMG.Audio.AudioManager.Play("event:/GAME/Bulb-Attack/GAM_Bulb_ShootSimple");
        }

        if (ActiveBonuses.ContainsKey(ShooterBonusType.Satelites))
        {
            ShootSateliteBullet(Vector3.up, LeftSatelite);
            ShootSateliteBullet(Vector3.up, RightSatelite);
        }

        // The main bullet always fires, with a random sideways spread of up to ±0.075 per unit up.
        ShootBullet(Vector3.up + (UnityEngine.Random.value * .15f - .075f) * Vector3.left);
    }

    private void ShootSateliteBullet(Vector3 direction, GameObject satelite)
    {
        // Satellite bullets come from the same pool, at three-quarter size and with damage 1.
        var bullet = BulletObjectPooler.GetPooledObject();
        bullet.transform.localPosition = satelite.transform.position + new Vector3(0, 1, 0);
        bullet.transform.up = direction;
        bullet.transform.localScale = Vector3.one * .75f;
        bullet.SetActive(true);
        bullet.GetComponent<ShooterBullet>().Damage = 1;
    }

    /// <summary>
    /// Scale and damage are set on every shot because pooled bullets may still carry a satellite
    /// shot's values.
    /// </summary>
    private void ShootBullet(Vector3 direction)
    {
        var bullet = BulletObjectPooler.GetPooledObject();
        bullet.transform.localPosition = transform.position + new Vector3(0, 1, 0);
        bullet.transform.up = direction;
        bullet.SetActive(true);
        bullet.transform.localScale = Vector3.one;
        bullet.GetComponent<ShooterBullet>().Damage = 2;
    }

    private IEnumerator ShootThreeBullets(Vector3 direction)
    {
        for (var i = 0; i < 3; i++)
        {
            ShootBullet(direction);
            yield return new WaitForSeconds(.1f);
        }
    }

    public float GetBonusTime(ShooterBonusType shooterBonusType)
    {
        if (!_lastBonusTime.ContainsKey(shooterBonusType)) return -1f;

        return _lastBonusTime[shooterBonusType];
    }

    /// <summary>
    /// Collecting an active type only refills its timer. A new type is created, started, marked
    /// with the collect effect, and then stored.
    /// </summary>
    public void AddActiveBonus(ShooterBonusType shooterBonusType)
    {
        if (HasActiveBonus(shooterBonusType))
        {
            ActiveBonuses[shooterBonusType].Reset();
        }
        else
        {
            var bonus = ShooterBonus.CreatBonusFromType(shooterBonusType);
            bonus.Start(this);
            var go = Instantiate(CollectFX, transform.position, Quaternion.identity);
            ActiveBonuses[shooterBonusType] = bonus;
        }
    }

    public bool HasActiveBonus(ShooterBonusType shooterBonusType)
    {
        return ActiveBonuses.ContainsKey(shooterBonusType);
    }

    public bool HasActiveBonus() => ActiveBonuses.Count > 0;
}
