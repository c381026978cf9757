/*
 * Moves a monster diagonally from a random starting heading and bounces it off the left and right
 * screen edges. Each bounce picks a new random up or down half, and speed scales with the game
 * handler's current x speed.
 */
using UnityEngine;

[RequireComponent(typeof(ShooterMonster))]
public class MonsterRebound : MonoBehaviour {
    private Vector3 _direction;
    private Vector3 _screenSize;
    private ShooterMonster _shooterMonster;

    void Start() {
        _shooterMonster = GetComponent<ShooterMonster>();
        // The integer Random.Range(0, 2) returns 0 or 1, so each axis is a coin flip.
        _direction = (Random.Range(0, 2) <= 0) ? Vector3.right : Vector3.left;
        _direction += (Random.Range(0, 2) <= 0) ? Vector3.down : Vector3.up;
        _screenSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
    }

    void Update() {
        if (_shooterMonster.FollowedMonster != null)
        {
            return;
        }

        if (_screenSize.x < GetComponent<SpriteRenderer>().bounds.max.x) {
            _direction = Vector3.left;
            _direction += (Random.Range(0, 2) <= 0) ? Vector3.down : Vector3.up;
        }

        if (-_screenSize.x > GetComponent<SpriteRenderer>().bounds.min.x) {
            _direction = Vector3.right;
             _direction += (Random.Range(0, 2) <= 0) ? Vector3.down : Vector3.up;
        }

        // All three axes scale by CurrentSpeed.x, and the diagonal has length √2, so the monster
        // travels at √2 · 10 · CurrentSpeed.x units per second.
        this.transform.position += new Vector3(_direction.x * ShooterGameHandler.Instance.CurrentSpeed.x, 
                                         _direction.y * ShooterGameHandler.Instance.CurrentSpeed.x,
                                         _direction.z * ShooterGameHandler.Instance.CurrentSpeed.x) * 10.0f * Time.deltaTime;
    }
}
