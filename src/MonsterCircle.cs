/*
 * Moves the monster along a circle whose direction is picked at random on start, and pauses that
 * motion while it follows another monster.
 */
using UnityEngine;

[RequireComponent(typeof(ShooterMonster))]
public class MonsterCircle : MonoBehaviour
{
    private float _speed = 5f;
    private bool _clockWize;
    private float _timer;

    private ShooterMonster _shooterMonster;

    // Use this for initialization
    private void Start()
    {
        _shooterMonster = GetComponent<ShooterMonster>();

        _clockWize = Random.Range(0, 2) > 0;
       
    }

    // Update is called once per frame
    private void Update()
    {
        if (_shooterMonster.FollowedMonster != null)
            return;

        // Each frame steps 0.1 units in the direction at angle _timer. Only the angle's advance
        // uses deltaTime, so the step length per frame is fixed.
        var vx = Mathf.Cos(_timer) * 10f;
        var vy = Mathf.Sin(_timer) * 10f;

        _timer += ((_clockWize) ? -Time.deltaTime : Time.deltaTime) * _speed;

        transform.position += new Vector3(vx, vy, 0) * .01f;
    }
}
