/*
 * Drives the player's pet in the invader mini-game. A single instance is kept pinned to the ground
 * line and moves sideways within the screen. It fires automatically on a weapon-dependent cooldown
 * that Update counts down before calling Shoot. Timed bonuses are kept in a dictionary keyed by
 * type and are removed after the loop that finds them spent. Invincibility absorbs one hit before
 * the game handler is told the pet was touched.
 */
using System.Collections;
using System.Collections.Generic;
using GAF.Core;
using Pelnerix.OMG.Audio;
using UnityEngine;
using UnityEngine.UI;

public class InvaderPet : MonoBehaviour
{
    public static InvaderPet Instance;
    public GameObjectPooler BulletObjectPooler;
    public GameObject RocketPrefab;
    public GameObject LaserPrefab;

    public ParticleSystem shootFX;
    public GameObject InvincibleGameObject;
    public GAFMovieClip MovieClip;
    public PetAnimationHandler PetAnimationHandler;

    [HideInInspector] public bool Started;

    [Header("ShootFeedBack")] public List<GameObject> Lights;
    public Image FillImage;

    private bool _invincible;
    private bool _localInvincible;

    public float BaseShootCountdown = 0.8f;
    private float _shootTimer;

    public float Speed = 15f;
    private Vector3 _moveDirection;

    private Vector3 _screenSize;

    public SpriteRenderer Visual;
    private ShakeCameraController shakeCameraController;

    private readonly Dictionary<InvaderBonusType, InvaderBonus> ActiveBonuses = new Dictionary<InvaderBonusType, InvaderBonus>();
    /// <summary>
    /// This is a scratch list of types to drop, emptied after every pass, because removing entries
    /// inside a foreach over ActiveBonuses would throw an InvalidOperationException.
    /// </summary>
    private readonly List<InvaderBonusType> _bonusToClear = new List<InvaderBonusType>();

    [Header("Resize")]
    public GameObject Ground;
    public InvaderWeapons Weapon;

    public float ShootCountdown
    {
        get
        {
            // Laser doubles the base and the rocket launcher multiplies it by 1.5. With the
            // default 0.8, that gives 1.6 s, 1.2 s and 0.8 s with no weapon.
            return (Weapon == InvaderWeapons.Laser ? 2f : (Weapon == InvaderWeapons.RocketLauncher ? 1.5f : 1f)) * BaseShootCountdown;
        }
    }
    public bool Invincible
    {
        // This reads true if either flag is set, but the setter writes only _invincible.
        get { return _invincible || _localInvincible; }
        set { _invincible = value; }
    }

    private void Awake()
    {
        // The first instance to wake wins, and later duplicates destroy themselves before touching
        // any state.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        InvincibleGameObject.SetActive(false);
        Instance = this;

        shakeCameraController = shootFX.GetComponent<ShakeCameraController>();
    }

    private void Start()
    {
        // These are the world coordinates of the top-right screen corner. IsOnScreenBorders uses
        // the x value as the right limit and its negation as the left limit.
        _screenSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
        PetAnimationHandler.Enabled = true;
        PetAnimationHandler.UpdateStaticAnim();
        PetAnimationHandler.ResetStaticAnim();
        PetAnimationHandler.gameObject.SetActive(false);

        ResetPosition();

        ResetShootTimer();
    }

    public void ResetPosition()
    {
        Vector3 pos = transform.position;
        pos.y = Ground.transform.position.y;
        transform.position = pos;
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }

    private void Update()
    {
        // This runs before the Started check, so the pet stays on the ground line even before play
        // begins.
        ResetPosition();

        if (!Started)
        {
            return;
        }

        // For example, a timer of 0.2 with a 0.8 countdown fills 0.75. A negative timer pushes the
        // value above 1, which Unity clamps to full.
        FillImage.fillAmount = 1 - (_shootTimer / ShootCountdown);
        // Shoot fires on the frame when the decrement takes the timer to zero or below. If Shoot
        // then returns early because the game is not running, the timer stays non-positive and
        // Update stops calling Shoot, which leaves firing to outside calls.
        if (_shootTimer > 0)
        {
            _shootTimer -= Time.deltaTime;
            Shoot();
        }

        foreach (var light in Lights)
        {
            light.SetActive(_shootTimer <= 0);
        }

        // The border check blocks only movement that points further outward, so the pet can always
        // move back toward the centre.
        if (!InvaderGameHandler.Instance.IsGameOver() && _moveDirection != Vector3.zero && !IsOnScreenBorders())
        {
            transform.Translate(_moveDirection * Time.deltaTime * Speed);
        }

        foreach (var shooterBonus in ActiveBonuses)
        {
            var activeBonus = shooterBonus.Value;
            if (activeBonus.Update(this))
            {
                // Bonuses marked here are removed only after enumeration ends.
                _bonusToClear.Add(activeBonus.Type);
            }
        }

        foreach (var bonusTypeToClear in _bonusToClear)
        {
            ActiveBonuses.Remove(bonusTypeToClear);
        }

        _bonusToClear.Clear();
    }

    public void ClearActiveBonuses()
    {
        // Each bonus gets OnEnd before the dictionary is emptied.
        foreach (var shooterBonus in ActiveBonuses)
        {
            var activeBonus = shooterBonus.Value;
            activeBonus.OnEnd(this);
        }

        ActiveBonuses.Clear();
    }

    public bool HasOnlyOneWeaponBonusActive()
    {
        // This counts Laser and RocketLauncher keys and returns false as soon as a second one is
        // seen, so zero or one such bonus both return true.
        bool mainBonus = true;
        foreach (var shooterBonus in ActiveBonuses)
        {
            if (shooterBonus.Key == InvaderBonusType.Laser || shooterBonus.Key == InvaderBonusType.RocketLauncher)
            {
                if (!mainBonus)
                {
                    return false;
                }

                mainBonus = false;
            }
        }

        return true;
    }

    private bool IsOnScreenBorders()
    {
        // Inputs smaller than 0.1 in either direction never count as pushing against a border.
        return _moveDirection.x <= -(0.1f) && transform.position.x <= -_screenSize.x
               || _moveDirection.x >= 0.1f && transform.position.x >= _screenSize.x;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        GameObject colGO = other.gameObject;
        var bullet = colGO.GetComponent<InvaderBullet>();
        // Only bullets flagged as Enemy hurt the pet, and the bullet bursts after the hit is
        // processed.
        if (bullet != null && bullet.Enemy)
        {
            OnPetHit();
            bullet.Burst();
        }
    }

    public void OnPetHit()
    {
        AudioManager.Play("event:/GAME/Invader/GAM_Invader_PlayerHit");

        if (InvaderGameHandler.Instance.IsGameOver())
            return;
        // Invincibility soaks exactly one hit and is then consumed, which also hides its visual.
        if (Invincible)
        {
            Invincible = false;
            InvincibleGameObject.SetActive(false);
            return;
        }

        InvaderGameHandler.Instance.OnPetTouchedByBullet();

        // The flash and blink are skipped when the hit leaves no life.
        if (InvaderGameHandler.Instance.Life > 0)
        {
            StartCoroutine(Hit());
        }
    }

    IEnumerator Hit()
    {
        InvaderGameHandler.Instance.Flash.SetActive(true);
        yield return new WaitForSeconds(0.01f);
        InvaderGameHandler.Instance.Flash.SetActive(false);
        // This freezes the game briefly. The wait must use real time, because a scaled wait never
        // ends while timeScale is 0. Afterwards timeScale is set to 1, not restored to an earlier
        // value.
        Time.timeScale = 0.0f;
        yield return new WaitForSecondsRealtime(0.02f);
        Time.timeScale = 1;
            
        // Three red-white blinks of 0.1 s each last 0.3 s in total.
        for (int i = 0; i < 3; i++)
        {
            Visual.color = Color.red;
            yield return new WaitForSeconds(0.05f);
            Visual.color = Color.white;
            yield return new WaitForSeconds(0.05f);
        }
    }

    public void Shoot()
    {
        if (!CommonMiniGameHandler.Instance.GameStarted || CommonMiniGameHandler.Instance.IsGameOver())
        {
            return;
        }
        if (_shootTimer > 0)
            return;

        // The timer resets before anything is spawned, so the next cooldown uses whatever Weapon
        // is set at this moment.
        ResetShootTimer();
        GameObject bullet = null;
        switch (Weapon)
        {
            case InvaderWeapons.None:
                AudioManager.Play("event:/GAME/Invader/GAM_Invader_PlayerShoot");
                // Only the default bullet comes from the pool and needs activating, while rockets
                // and lasers are new instances on every shot.
                bullet = BulletObjectPooler.GetPooledObject();
                bullet.transform.up = Vector3.up;
                bullet.transform.localPosition = transform.position + new Vector3(0, 1, 0);
                bullet.SetActive(true);
                break;
            case InvaderWeapons.RocketLauncher:
                AudioManager.Play("event:/GAME/Invader/GAM_Invader_PlayerBigMissile");
                bullet = Instantiate(RocketPrefab);
                bullet.transform.up = Vector3.up;
                bullet.transform.localPosition = transform.position + new Vector3(0, 1, 0);
                break;
            case InvaderWeapons.Laser:
                AudioManager.Play("event:/GAME/Invader/GAM_Invader_PlayerSmallMissile");
                bullet = Instantiate(LaserPrefab);
                bullet.transform.localPosition = transform.position + new Vector3(0, 1, -1f);
                break;
        }
        // Only bonuses limited by shot count are charged for this shot, and spent ones are removed
        // after the loop for the same enumeration reason as in Update.
        foreach (var shooterBonus in ActiveBonuses)
        {
            var activeBonus = shooterBonus.Value;
            if (activeBonus.ShootCountConstraint)
            {
                activeBonus.OnShoot(this);
                if (!activeBonus.HasShootLeft())
                {
                    _bonusToClear.Add(activeBonus.Type);
                }
            }
        }

        foreach (var bonusTypeToClear in _bonusToClear)
        {
            ActiveBonuses.Remove(bonusTypeToClear);
        }

        _bonusToClear.Clear();

        shootFX.Play();
        shakeCameraController.Shake();
    }

    public void ResetShootTimer()
    {
        _shootTimer = ShootCountdown;
    }

    public void AddActiveBonus(InvaderBonusType shooterBonusType)
    {
        // A repeat pickup calls Reset on the existing bonus, and Start runs only for a new one.
        if (ActiveBonuses.ContainsKey(shooterBonusType))
        {
            ActiveBonuses[shooterBonusType].Reset();
        }
        else
        {
            InvaderBonus invaderBonus = InvaderBonus.CreatBonusFromType(shooterBonusType);
            invaderBonus.Start(this);
            ActiveBonuses[shooterBonusType] = invaderBonus;
        }
    }

    public void Move(Vector3 direction)
    {
        // The direction is only stored here; Update applies it each frame, scaled by Speed and
        // deltaTime.
        this._moveDirection = direction;
    }
}
