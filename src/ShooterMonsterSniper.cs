/*
 * Turns a monster to face the pet and fires bursts of three bullets. Advance runs the base step,
 * rotates the monster about z, and starts a burst every shootTimer seconds. Each burst runs as a
 * coroutine that spans 0.5 seconds, so bursts overlap if shootTimer is shorter than that.
 */
using UnityEngine;
using System.Collections;

public class ShooterMonsterSniper : ShooterMonster
{
    private float m_curentShootTimer = 0.0f;
    public float shootTimer = 1.0f;

    public override void Initialise()
    {
        base.Initialise();
    }

    public override void Advance(float dt)
    {
        base.Advance(dt);

        if (FollowedMonster != null)
        {
            return;
        }

        Vector3 direction = transform.position - ShooterPet.Instance.transform.position;
        float angle = Vector3.Angle(direction, Vector3.up);
        // Vector3.Angle is unsigned (0 to 180 degrees), so the sign of -x picks the turning side.
        // A monster to the right of the pet gets a negative angle.
        angle *= Mathf.Sign(-direction.x);

        transform.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, angle));

        m_curentShootTimer -= dt;
        if (m_curentShootTimer < 0.0f)
        {
            m_curentShootTimer = shootTimer;
            Shoot();
        }
    }

    public override void Shoot()
    {
        StartCoroutine(ShootCoroutine());
    }

    private IEnumerator ShootCoroutine()
    {
        for (int i = 0; i < 3; i++)
        {
            ShootBullet(-transform.forward);
            yield return new WaitForSeconds(0.25f);
        }
    }

    private void ShootBullet(Vector3 direction)
    {
        GameObject bullet = GameObject.Instantiate(ShooterGameHandler.Instance.EnemyBulletPrefab, this.transform.position, this.transform.rotation) as GameObject;
        bullet.transform.up = -gameObject.transform.up;
        bullet.SetActive(true);
    }

}
