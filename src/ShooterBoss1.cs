/*
 * Boss based on the left-right monster. It fires one bullet per shot, plus two side bullets when
 * MultiShoot is set. On death it shakes in place for the length of its death animation.
 */
using System.Collections;
using UnityEngine;

public class ShooterBoss1 : MonsterLeftRight
{
    public bool MultiShoot;


    private bool m_diying = false;
    private float m_dyingTime = 0.0f;
    private Vector3 m_diePosition;
    public override void Initialise()
    {
        _life = lifePoint;
        base.Initialise();
    }

    public override void Advance(float dt)
    {
        if (m_diying == false)
            base.Advance(dt);
        else
        {
            // While dying, normal movement is replaced by a horizontal shake of up to 0.1 units at
            // sin(20t) around the spot where death began.
            m_dyingTime += dt;
            var timeOffset = Mathf.Sin(m_dyingTime * 20);
            transform.position = m_diePosition + 0.1f * new Vector3(timeOffset, 0, 0);
        }
    }

    public override void Shoot()
    {
        if (MultiShoot)
        {
            ShootBullet(Vector3.down, Vector3.right - Vector3.up * 0.5f);
            ShootBullet(Vector3.down, -Vector3.right - Vector3.up * 0.5f);
        }

        ShootBullet(Vector3.down, -Vector3.up);
    }

    /// <summary>
    /// Bullets spawn one unit above the boss plus the offset. The plain shot's -up offset cancels
    /// that unit, so it starts at the boss's own position. The side offsets (±1, -0.5) place the
    /// others at (±1, 0.5).
    /// </summary>
    private void ShootBullet(Vector3 direction, Vector3 offset)
    {
        var bullet = Instantiate(ShooterGameHandler.Instance.EnemyBulletPrefab);
        bullet.transform.position = transform.position + new Vector3(0, 1, 0) + offset;
        bullet.transform.up = direction;
        bullet.SetActive(true);
    }

    protected override IEnumerator DeathAnimation()
    {
        Pelnerix.OMG.Audio.AudioManager.Play("event:/GAME/Bulb-Attack/GAM_Bulb_BossExplode");
        m_diying = true;
        m_diePosition = transform.position;
        yield return new WaitForSeconds(2.1f);
    }
}
