/*
 * Sniper boss that relocates after more than five shots. It marks a random target spot with
 * MoveImage, points the marker away from the pet, and waits 2.5 seconds while invulnerable behind
 * its shield before jumping there. During the wait, Advance keeps the base behaviour running or
 * freezes the boss, depending on UpdateWhileMove. Shoot counts shots toward the next move.
 */
using System.Collections;
using UnityEngine;

public class ShooterBoss2 : ShooterMonsterSniper
{
    public bool UpdateWhileMove;
    public GameObject MoveImage;

    private Vector3 _screenSize;

    private bool m_diying = false;
    private float m_dyingTime = 0.0f;
    private int m_shootSinceMove = 0;
    private Vector3 m_diePosition;

    private Boss2States m_state;

    // Use this for initialization
    public override void Initialise()
    {
        MoveImage.SetActive(false);
        _life = lifePoint;
        // Stores the world position of the screen's top-right corner.
        _screenSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
        m_state = Boss2States.NORMAL;
        base.Initialise();
    }


    // Update is called once per frame
    public override void Advance(float dt)
    {
        if (m_state == Boss2States.MOVING)
        {
            // Turns the marker so its up axis points along the pet-to-marker direction.
            // Vector3.Angle is unsigned, so the direction's x supplies the rotation sign.
            var dir = MoveImage.transform.position - ShooterPet.Instance.transform.position;
            var angles = Vector3.Angle(dir, Vector3.up);
            angles *= Mathf.Sign(-dir.x);
            MoveImage.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angles));
        }

        // Without UpdateWhileMove, the boss stops all base behaviour and keeps an upright rotation
        // until the move ends.
        if (m_state == Boss2States.MOVING && !UpdateWhileMove)
        {
            transform.rotation = Quaternion.identity;
            return;
        }

        base.Advance(dt);

        // Switching to MOVING keeps this branch from starting a second coroutine while one runs.
        // The shot count only resets when the move finishes.
        if (m_state == Boss2States.NORMAL && m_shootSinceMove > 5)
        {
            m_state = Boss2States.MOVING;
            StartCoroutine(MoveCoroutine());
        }
    }

    private IEnumerator MoveCoroutine()
    {
        IsInvulnerable = true;
        Shield.SetActive(true);


        var viewportPosition = Camera.main.WorldToViewportPoint(transform.position);


        // Starting at -1 fails both range checks below, so each loop picks a value at least once.
        Vector3 nextPosition = -Vector3.one;

        // Picks x in the 0.1–0.9 viewport range and at least 0.05 away from the current x. The y
        // loop uses the same distance rule but draws from 0.6–0.9, keeping the target in the upper
        // part of the screen.
        while (nextPosition.x < .1f || nextPosition.x > .9f ||
               Mathf.Abs(viewportPosition.x - nextPosition.x) < .05f)
        {
            nextPosition.x = UnityEngine.Random.value * .8f + .1f;
        }

        while (nextPosition.y < .1f || nextPosition.y > .9f ||
               Mathf.Abs(viewportPosition.y - nextPosition.y) < .05f)
        {
            nextPosition.y = UnityEngine.Random.value * .3f + .6f;
        }

        MoveImage.SetActive(true);
        var nextWorld = Camera.main.ViewportToWorldPoint(nextPosition);
        // Keeps the boss's own depth, so the jump changes only x and y.
        nextWorld.z = transform.position.z;
        MoveImage.transform.position = nextWorld;

        // After the wait, the boss takes the marker's position, resets its shot count, and drops
        // its protection.
        yield return new WaitForSeconds(2.5f);
        transform.position = MoveImage.transform.position;
        m_state = Boss2States.NORMAL;
        m_shootSinceMove = 0;
        MoveImage.SetActive(false);
        IsInvulnerable = false;
        Shield.SetActive(false);
    }


    public override void Shoot()
    {
        m_shootSinceMove++;
        base.Shoot();
    }

    protected override IEnumerator DeathAnimation()
    {
        Pelnerix.OMG.Audio.AudioManager.Play("event:/GAME/Bulb-Attack/GAM_Bulb_BossExplode");
        m_diying = true;
        m_diePosition = transform.position;
        yield return new WaitForSeconds(2.1f);
    }
}
