/*
 * Tracks the pet horizontally and fires a three-way spread. Advance runs the base step, then,
 * unless the monster is following another one, it slides toward the pet's x at up to FollowSpeed
 * per second and shoots every shootTimer seconds.
 */
using UnityEngine;

public class MonsterTank : ShooterMonster {
    private Vector3 _screenSize;
    private float m_curentShootTimer = 0.0f;
    public float shootTimer = 1.0f;
    public float FollowSpeed = 3.0f;

    public override void Initialise() {
        base.Initialise();
    }

    public override void Advance(float dt) {
        
        base.Advance(dt);

        if (FollowedMonster != null)
        {
            return;
        }

        if (FollowSpeed > 0.0f)
        {
            Vector3 position = transform.position;
            float distance = ShooterPet.Instance.transform.position.x - position.x;
            // Clamping caps each step so the tank never overshoots. With FollowSpeed 3 and dt
            // 0.02, a 1-unit gap shrinks by 0.06, while a 0.05 gap closes fully.
            distance = Mathf.Clamp(distance, -FollowSpeed * dt, FollowSpeed * dt);
            position.x += distance;

            this.transform.position = position;
        }
        
        m_curentShootTimer -= dt;
        if (m_curentShootTimer < 0.0f) 
        {
            m_curentShootTimer = shootTimer;
            Shoot();
        }
    }

    public override void Shoot()
    { 
        ShootBullet(Vector3.down + (Vector3.right / 2));
        ShootBullet(Vector3.down - (Vector3.right / 2));
        ShootBullet(Vector3.down);
    }

    private void ShootBullet(Vector3 direction)
    {      
        GameObject bullet = GameObject.Instantiate(ShooterGameHandler.Instance.EnemyBulletPrefab) as GameObject;
        bullet.transform.position = this.transform.position;
        bullet.transform.up = direction;
        bullet.SetActive(true);
    }

}
