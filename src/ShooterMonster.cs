/*
 * Gives a shooter enemy its life, an optional shield, hit feedback, death handling and firing. It
 * can also trail another monster by replaying that monster's positions after a delay. Initialise
 * must run before Advance and before any hit, because it sets the life, the start time and the GAF
 * clip. Death goes through KillMonster, with a brief time freeze and animation, or through
 * RemoveMonster, which is immediate. Both are guarded by m_killed, fire OnMonsterKilled and
 * destroy the object. Destroying the object reports back to ShooterBoard through OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using Pelnerix.OMG.Audio;
using DG.Tweening;
using GAF.Core;
using UnityEngine;

public class ShooterMonster : MonoBehaviour {
    public delegate void OnMonsterKilledEvent();

    public delegate void ChangeDirection(ShooterMonster monster);

    public int lifePoint;

    public GameObject DieFX;
    public SpriteRenderer MonsterSpriteRenderer;
    public GameObject Visual;

    private GAFBakedMovieClip m_gafObject;

    public OnMonsterKilledEvent OnMonsterKilled;
    public Vector2 Direction;
    public Vector2 Speed;

    public GameObject Shield;
    private GameObject _shield;
    public bool IsInvulnerable = false;
    private float _startDate;

    public ChangeDirection OnChangeDirection;
    public const float FollowDelay = 1.0f;
    [HideInInspector] public GameObject FollowedMonster = null;

    private bool m_killed = false;
    private bool m_hittable = false;
    private BoxCollider2D m_obstacle;

    protected int _life = 1;

    /// <summary>
    /// Positions of the followed monster, newest first. Once the follow delay has passed, Advance
    /// adds one and removes one per call, so the buffer length stays fixed.
    /// </summary>
    private readonly LinkedList<Vector3> _followedPositionBuffer =
        new LinkedList<Vector3>();

    private void OnDestroy() {
        ShooterBoard.Instance.OnMonsterDestroy(this);
    }

    /// <summary>
    /// An invulnerable monster reparents its Shield just behind itself, one unit back on z. A
    /// shield on a vulnerable monster is hidden. Without a Shield, an invulnerable monster logs an
    /// error and stops there, after its life and GAF clip are already set.
    /// </summary>
    public virtual void Initialise() {
        _life = lifePoint;
        _startDate = Time.time;

        m_gafObject = GetComponentInChildren<GAFBakedMovieClip>();

        if (IsInvulnerable) {
            if (Shield == null) {
                Debug.LogError("NO shield set for this Monster");
                return;
            }

            _shield = Shield;
            _shield.transform.SetParent(transform);
            _shield.transform.localPosition = Vector3.zero + Vector3.back;
        }
        else if (Shield != null) Shield.SetActive(false);
    }


    /// <summary>
    /// Caches the BoxCollider2D on first use. The hittable flag and the collider are switched
    /// together, so a non-hittable monster neither takes damage nor receives trigger hits.
    /// </summary>
    public void SetHittable(bool hittable) {
        m_hittable = hittable;

        if (m_obstacle == null) {
            m_obstacle = GetComponent<BoxCollider2D>();
        }

        m_obstacle.enabled = hittable;
    }

    /// <summary>
    /// Records the leader's position on every call. After FollowDelay seconds from Initialise, it
    /// jumps to the oldest recorded position, so the monster retraces the leader's path about one
    /// second of calls behind.
    /// </summary>
    public virtual void Advance(float dt) {
        if (FollowedMonster == null) return; // no monster to follow -> quit

        _followedPositionBuffer.AddFirst(FollowedMonster.transform.position);
        // wait FollowDelay before doing the deque
        if (Time.time - _startDate < FollowDelay) return;
        // get the last mob's position and move it to the current position
        var lastPosition = _followedPositionBuffer.Last;
        transform.position = lastPosition.Value;
        _followedPositionBuffer.RemoveLast();
    }

    public void OnBulletTouched(int damage) {
        if (!m_hittable) return;

        // Shielded monsters take no damage. The shield snaps to 70% scale and bounces back over
        // 0.2 seconds, and DOComplete first finishes any bounce still running.
        if (_shield != null || IsInvulnerable) {
            Shield.transform.DOComplete();
            var initialScale = Shield.transform.localScale;
            Shield.transform.localScale = initialScale * 0.7f;
            var seq = DOTween.Sequence().SetTarget(Shield.transform);
            seq.Append(Shield.transform.DOScale(initialScale, 0.2f)
                .SetEase(Ease.OutBounce, .5f, .5f));
            seq.Play();
        }
        else {
            // Refreshes the combo window before damage is applied. Bullets use a damage of 2 by
            // default, so a monster with 3 life dies on the second hit.
            ShooterGameHandler.Instance.OnMonsterHit();
            _life -= damage;
            if (_life <= 0) {
                StartCoroutine(KillMonster());
            }
            else {
                StartCoroutine(HitFlicker());
            }
        }
    }

    public void SpawnExplosion() {
        Instantiate(DieFX, transform.position, Quaternion.identity);
    }

    private IEnumerator HitFlicker() {
        yield return FreezeTime();
        m_gafObject.setColorAndOffset(Color.white, new Vector4(1, 1, 1, 0));
        yield return new WaitForSeconds(0.05f);
        m_gafObject.setColorAndOffset(Color.white, Vector4.zero);
        yield return new WaitForSeconds(0.05f);
    }

    /// <summary>
    /// Freezes the game for 0.02 real seconds using unscaled waiting. It then sets timeScale to
    /// 1.0, not to its earlier value. While it is 0, ShooterGameHandler.SlowDownMode does nothing.
    /// </summary>
    private IEnumerator FreezeTime() {
        var timeScale = 1.0f;
        Time.timeScale = 0;
        yield return new WaitForSecondsRealtime(0.02f);
        Time.timeScale = timeScale;
    }

    /// <summary>
    /// The m_killed check makes repeated calls harmless, for example from a bullet and from
    /// DestroyAllMonsters. The order is: freeze, explosion, subclass death animation, callback,
    /// then destroy.
    /// </summary>
    public virtual IEnumerator KillMonster() {
        if (m_killed) {
            yield break;
        }

        m_killed = true;
        yield return FreezeTime();
        SpawnExplosion();
        yield return DeathAnimation();

        if (OnMonsterKilled != null) OnMonsterKilled();

        StopAllCoroutines();
        Destroy(gameObject);
    }

    protected virtual IEnumerator DeathAnimation() {
        AudioManager.Play("event:/GAME/Bulb-Attack/GAM_Bulb_MobExplode");
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Removes the monster at once, with no time freeze and no death animation. It still fires
    /// OnMonsterKilled.
    /// </summary>
    public void RemoveMonster() {
        if (m_killed) return;

        SpawnExplosion();

        if (m_killed) return;
        m_killed = true;

        if (OnMonsterKilled != null) OnMonsterKilled();

        StopAllCoroutines();
        Destroy(gameObject);
    }

    public virtual void Shoot() {
        AudioManager.Play("event:/GAME/Bulb-Attack/GAM_Bulb_MobShoot");
        var shootEnemy = Instantiate(
            ShooterGameHandler.Instance.EnemyBulletPrefab,
            transform.position, transform.rotation);
        // ShooterBullet moves along its own up axis, so turning the bullet's up opposite to the
        // monster's up sends it away from where the monster faces.
        shootEnemy.transform.up = -gameObject.transform.up;
    }

    public bool IsAlive() {
        return !m_killed;
    }
}
