/*
 * Keeps a monster in place and shoots on a timer, and Advance skips base.Advance entirely. The
 * timer starts at zero, so the first positive dt fires at once.
 */
using UnityEngine;

public class MonsterStatic : ShooterMonster {
    private Vector3 _screenSize;
    private float m_curentShootTimer = 0.0f;
    public float shootTimer = 1.0f;

    public override void Initialise() {
        base.Initialise();
        _screenSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
    }

    public override void Advance(float dt) {
        m_curentShootTimer -= dt;
        if (m_curentShootTimer < 0.0f) {
            m_curentShootTimer = shootTimer;
            Shoot();
        }
    }
}
