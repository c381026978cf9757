/*
 * Moves a shooter monster left and right between the screen edges and shoots on a fixed interval.
 * Initialise caches the screen's top-right corner in world space, and Advance bounces, moves and
 * counts down the shoot timer.
 */
using UnityEngine;

public class MonsterLeftRight : ShooterMonster {
    private Vector3 _screenSize;
    private float m_curentShootTimer = 0.0f;
    public float shootTimer = 1.0f;

    public override void Initialise() {
        base.Initialise();
        _screenSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
    }

    public override void Advance(float dt) {
        base.Advance(dt);

        if (FollowedMonster != null)
        { 
            return;
        }

        if (_screenSize.x < GetComponent<BoxCollider2D>().bounds.max.x) {
            DirectionChanged(Vector3.left);
        }

        // The left edge is taken as the mirror of the cached right edge, so this assumes the
        // camera is centred on x = 0.
        if (-_screenSize.x > GetComponent<BoxCollider2D>().bounds.min.x) {
            DirectionChanged(Vector3.right);
        }

        this.transform.position += new Vector3(Direction.x * Speed.x, Direction.y * Speed.y, 0.00f * Direction.y * Speed.y) * dt;
        
        m_curentShootTimer -= dt;
        if (m_curentShootTimer < 0.0f) {
            m_curentShootTimer = shootTimer;
            Shoot();
        }
    }

    void DirectionChanged(Vector3 direction) {
        Direction.x = direction.x;

        if (OnChangeDirection != null) {
            OnChangeDirection(this);
        }
    }
}
