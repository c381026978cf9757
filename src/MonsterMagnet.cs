/*
 * Pulls a monster sideways toward the pet, re-aiming every _directionDuration seconds and standing
 * still while it follows another monster.
 */
using UnityEngine;

[RequireComponent(typeof(ShooterMonster))]
public class MonsterMagnet : MonoBehaviour {
    private Vector3 _direction;
    private float _directionCheckTimer;
    private ShooterMonster _shooterMonster;
    private float _directionDuration = 1.0f;
    private float _speed = 5.0f;

    void Start() {
        _shooterMonster = GetComponent<ShooterMonster>();
        UpdateDirection();
    }

    void Update() {
        if (_shooterMonster.FollowedMonster != null)
        { 
            return;
        }
        
        if (_directionCheckTimer <= 0.0f) {
            UpdateDirection();
        }

        this.transform.position += _direction * Time.deltaTime * _speed;
        _directionCheckTimer -= Time.deltaTime;
    }

    private void UpdateDirection() {
        if (ShooterPet.Instance == null)
        {
            return;
        }

        _direction = ShooterPet.Instance.transform.position - this.transform.position;
        _direction = _direction.normalized;
        // Keeps only the doubled horizontal part of the unit vector: an offset of (-3, -4)
        // normalises to (-0.6, -0.8) and becomes (-1.2, 0, 0), so the pull weakens when the pet is
        // mostly below.
        _direction = new Vector3(_direction.x * 2.0f, 0.0f, 0.0f);

        _directionCheckTimer = _directionDuration;
    }
}
