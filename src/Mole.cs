/*
 * Animates one mole through the states Spawning, Spawned, Hidding and Hidden, and reports what
 * happened to it to WamGameHandler. GoOut sets the sprite and hit points for the type and grows
 * the mole over 0.2 s. Update counts down its time out of the hole and then calls GoIn, which
 * schedules a miss report and starts the 0.2 s shrink in DeSpawn. Tap runs Hit, which can cancel
 * that shrink and spends a hit point; at zero it calls Kill to score the mole and hide it.
 */
using System;
using System.Collections;
using Pelnerix.OMG.Audio;
using Assets.Scripts.game.miniGames.WhacAMole;
using DG.Tweening;
using UnityEngine;

public class Mole : MonoBehaviour
{
    public SpriteRenderer Render;
    public SpriteRenderer Bomb;

    public GameObject FXBomb;
    public GameObject FXMoleHitted;

    public Sprite MoleNormal;
    public Sprite MoleShield;
    public Sprite MoleSpeed;
    public Sprite MoleBomb;
    public Sprite MoleHit;
    public Sprite MoleHitShield;

    [HideInInspector]
    public MoleType Type;
    [HideInInspector]
    public MoleState State;
    private int            _life;
    private Material       m_material;
    private Material       m_materialBomb;
    private bool           m_invulnerable;
    /// <summary>
    /// Seconds left out of the hole, counted from GoOut on; running below zero only acts once State
    /// is Spawned.
    /// </summary>
    private float          m_duration;
    private bool           m_killed;
    /// <summary>
    /// Set once per appearance so that GoIn starts at most one miss report; GoOut clears it.
    /// </summary>
    private bool           m_missPending;
    private Sequence       m_goinSequence;

    public void Start()
    {
        // Renderer.material returns a per-renderer instance, so the shader values set in Update
        // and Hit affect only this mole.
        m_material = Render.material;
        m_materialBomb = Bomb.material;
        Bomb.sortingOrder = Render.sortingOrder;
    }

    public void GoOut(MoleType type, float outDuration)
    {
        m_invulnerable = true;
        State = MoleState.Spawning;
        m_duration = outDuration;
        m_invulnerable = m_killed = m_missPending = false;
        Type = type;


        // Sprite handling
        if (type == MoleType.Bomb)
            SpawnBomb();
        else if (type == MoleType.Speed)
            SpawnSpeed();
        else if (type == MoleType.Shield)
            SpawnShield();
        else
            SpawnNormal();

        
        // Animation
        transform.localScale = new Vector3(1,0,1);
        // Until this grow tween finishes, State stays Spawning, so Tap ignores the mole and Update
        // cannot send it back in.
        DOTween.Sequence().Append(transform.DOScaleY(1.0f, 0.2f))
            .Play()
            .OnComplete(() =>
            {
                State = MoleState.Spawned;
                m_invulnerable = false;
            });

        gameObject.SetActive(true);
    }

    public void Update()
    {
        m_material.SetFloat("_LifeTime", transform.localScale.y);
        m_materialBomb.SetFloat("_LifeTime", transform.localScale.y);

        // The countdown includes the 0.2 s grow; with outDuration 2, for example, the mole sits
        // fully out for about 1.8 s before GoIn.
        m_duration -= Time.deltaTime;
        if (!m_invulnerable && !m_killed && State == MoleState.Spawned && m_duration < 0.0f)
            GoIn();
    }

    public void GoIn()
    {
        if (!m_missPending)
        {
            m_missPending = true;
            StartCoroutine(MissMoleCoroutine());
        }
        DeSpawn();
    }

    /// <summary>
    /// The 0.3 s wait outlasts the 0.2 s shrink, so a tap landing while the mole is Hidding can
    /// still set m_killed and cancel the miss; bombs never count as misses.
    /// </summary>
    IEnumerator MissMoleCoroutine()
    {
        yield return new WaitForSeconds(0.3f);
        if (Type != MoleType.Bomb && !m_killed)
            WamGameHandler.Instance.MissMole(transform.position);
    }


    public void Tap()
    {
        // Taps during Hidding are accepted; Hit then stops the shrink and restores the mole to
        // full size.
        if (State != MoleState.Spawning && State != MoleState.Hidden)
            StartCoroutine(Hit());
    }

    public bool Hittalbe()
    {
        return !m_invulnerable && (State == MoleState.Spawned || State == MoleState.Hidding);
    }
    
    IEnumerator Hit()
    {
        if (m_invulnerable || m_killed)
            yield break;

        // Kill(false) stops the hide tween without completing it, so OnHiddingComplete does not
        // run and the renderers stay visible.
        m_goinSequence.Kill(false);

        transform.localScale = Vector3.one;
        State = MoleState.Spawned;

        if (Type == MoleType.Bomb)
        {
            AudioManager.Play("event:/GAME/Wacamole/GAM_Wacamole_Explosion");
            Instantiate(FXBomb, transform.position, Quaternion.identity);
        }

        // A shield mole with two hit points absorbs the first hit and only swaps to the dented
        // sprite; any other hit sets m_killed at once, which stops the pending miss report and the
        // Update timeout.
        if (Type == MoleType.Shield && _life > 1)
        {
            AudioManager.Play("event:/GAME/Wacamole/GAM_Wacamole_PigBucketHit");
            Render.sprite = MoleHitShield;
        }
        else
        {
            AudioManager.Play("event:/GAME/Wacamole/GAM_Wacamole_PigHit");
            m_killed = true;
            Instantiate(FXMoleHitted, transform.position, Quaternion.identity);
            Render.sprite = MoleHit;
        }


        m_material.SetColor("_ColorAdd", Color.white);
        yield return new WaitForSeconds(0.02f);
        m_material.SetColor("_ColorAdd", new Color(0, 0, 0, 0));
        m_invulnerable = false;

        yield return new WaitForSeconds(0.08f);

        // Hit points come from the Spawn methods: a shield mole goes from 2 to 1 and stays, while
        // normal, speed and bomb moles go from 1 to 0 and are killed 0.2 s later.
        if (--_life <= 0)
        {
            yield return new WaitForSeconds(0.2f);
            Kill();
        }
        else if (Type == MoleType.Shield)
        {
            Render.sprite = MoleNormal;
        }
        else
        {
            Render.sprite = MoleNormal;
        }

    }

    /// <summary>
    /// Dispatches the reward by type; a bomb reports KillBomb, which costs a life.
    /// </summary>
    public void Kill()
    {
        m_killed = true;
        switch (Type)
        {
            case MoleType.Normal:
                WamGameHandler.Instance.KillNormal(transform.position);
                break;
            case MoleType.Shield:
                WamGameHandler.Instance.KillShield(transform.position);
                break;
            case MoleType.Speed:
                WamGameHandler.Instance.KillSpeed(transform.position);
                break;
            case MoleType.Bomb:
                WamGameHandler.Instance.KillBomb();
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        DeSpawn();
    }

    private void SpawnNormal()
    {
        Type = MoleType.Normal;
        _life = 1;
        Render.gameObject.SetActive(true);
        Render.sprite = MoleNormal;
    }

    private void SpawnShield()
    {
        Type = MoleType.Shield;
        _life = 2;
        Render.gameObject.SetActive(true);
        Render.sprite = MoleShield;
    }

    private void SpawnSpeed()
    {
        Type = MoleType.Speed;
        _life = 1;
        Render.gameObject.SetActive(true);
        Render.sprite = MoleSpeed;
    }

    private void SpawnBomb()
    {
        Type = MoleType.Bomb;
        _life = 1;
        Bomb.gameObject.SetActive(true);
    }

    /// <summary>
    /// Returns early when already retreating or hidden, so GoIn and Kill can both call it without
    /// restarting the tween.
    /// </summary>
    public void DeSpawn()
    {
        if (State == MoleState.Hidding || State == MoleState.Hidden)
            return;

        State = MoleState.Hidding;
        m_goinSequence = DOTween.Sequence();
        m_goinSequence.Append(transform.DOScaleY(0.0f, 0.2f))
            .Play()
            .OnComplete(OnHiddingComplete);
    }

    /// <summary>
    /// State becomes Hidden only after a further 0.3 s, and WamBoard only picks holes whose mole is
    /// Hidden, so a hole is reused no sooner than 0.5 s after its shrink starts.
    /// </summary>
    private void OnHiddingComplete()
    {
        Render.gameObject.SetActive(false);
        Bomb.gameObject.SetActive(false);
        StartCoroutine(SetHidden());
    }

    public IEnumerator SetHidden()
    {
        yield return new WaitForSeconds(0.3f);
        State = MoleState.Hidden;
    }
}
