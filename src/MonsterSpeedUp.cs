/*
 * Moves a monster down at 5 units per second, scaled by Expo.EaseIn of its elapsed time over
 * _duration. The factor uses _time from before this frame's increment.
 */
using UnityEngine;

[RequireComponent(typeof(ShooterMonster))]
public class MonsterSpeedUp : MonoBehaviour {
    private float _duration = 3.0f;
    private float _time;
    private ShooterMonster _shooterMonster;

    void Start() {
        _shooterMonster = GetComponent<ShooterMonster>();
    }

    void Update() {
        if (_shooterMonster.FollowedMonster != null)
        {
            return;
        }

        double speedMultiplier = Expo.EaseIn(_time, 0.0f, 1.0f, _duration);
        _time += Time.deltaTime;

        this.transform.position += Vector3.down * (float)(Time.deltaTime * speedMultiplier * 5.0f);
    }
}
