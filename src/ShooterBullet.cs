/*
 * Moves a projectile along its own up axis every frame and deactivates it once it leaves the
 * screen vertically. On a trigger hit it damages a ShooterMonster, or is stopped by a
 * RunnerObstacle that blocks shots; either case spawns the destroy effect and deactivates the
 * bullet.
 */
using UnityEngine;

public class ShooterBullet : MonoBehaviour {
    private Vector3 _screenSize;
    public bool Enemy = false;
    public GameObject DestroyFX;
    public float Speed = 15;
    public int Damage = 2;

    private void Start() {
        _screenSize = Camera.main.ScreenToWorldPoint(
            new Vector3(Screen.width, Screen.height, 0));
    }

    private void Update() {
        var topPos = GetComponentInChildren<SpriteRenderer>().bounds.max;
        // The bullet turns off only when it is fully past the bottom or the top, judged from its
        // child sprite's bounds.
        if (topPos.y < -_screenSize.y ||
            GetComponentInChildren<SpriteRenderer>().bounds.min.y >
            _screenSize.y) gameObject.SetActive(false);

        // Speed is in world units per scaled second, so slow-motion slows bullets too.
        transform.position +=
            transform.up * Time.deltaTime * Speed;
    }

    private void OnTriggerEnter2D(Collider2D other) {
        var shooterMonster = other.gameObject.GetComponent<ShooterMonster>();
        if (shooterMonster != null) {
            Instantiate(DestroyFX, transform.position,
                Quaternion.identity);
            shooterMonster.OnBulletTouched(Damage);
            gameObject.SetActive(false);
        }
        else {
            // Obstacles without BlockShots, and other colliders, let the bullet pass through.
            var obstacle = other.gameObject.GetComponent<RunnerObstacle>();
            if (obstacle != null && obstacle.BlockShots) {
                Instantiate(DestroyFX, transform.position,
                    Quaternion.identity);
                gameObject.SetActive(false);
            }
        }
    }
}
