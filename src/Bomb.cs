/*
 * A falling enemy projectile that counts down three seconds and then bursts. It moves down at 5
 * units per second until its trigger touches an object with InvaderBloc or InvaderGround, where it
 * stops. While counting, its sprite switches between red and white according to BlinkCurve. If the
 * object it rests on is destroyed, it starts falling again. When time runs out, it spawns an enemy
 * explosion and destroys itself.
 */
using Pelnerix.OMG.Audio;
using UnityEngine;

public class Bomb : MonoBehaviour {

    private const float Duration = 3f;
    private float CurrentDuration;
    public GameObject ExplosionPrefab;

    private SpriteRenderer _sprite;
    private Collider2D _collider;
    public AnimationCurve BlinkCurve;

    private GameObject m_object;
    private bool m_falling = true;

    private void Start ()
    {
        CurrentDuration = Duration;
        _sprite = GetComponentInChildren<SpriteRenderer>();
        _collider = GetComponent<Collider2D>();
    }

	private void Update () {
        if (CurrentDuration <= 0f)
        {
            Burst();
        }

        float percent = CurrentDuration / Duration;
        
        if (m_falling)
        {
            // The collider stays on while more than 20% of the time is left. After 2.4 s, percent
            // reaches 0.2 and the bomb no longer lands on anything. This only updates while
            // falling, so a resting bomb keeps its last collider state.
            _collider.enabled = percent > 0.2f;
            transform.position += -Vector3.up * Time.deltaTime * 5f;
        }
        CurrentDuration -= Time.deltaTime;

        // 1 - percent runs from 0 to 1 as time passes, so BlinkCurve is sampled over the elapsed
        // fraction; curve values above 0.5 show red.
        _sprite.color = BlinkCurve.Evaluate(1f - percent) > 0.5f ? Color.red : Color.white;

        // Unity's overloaded == treats a destroyed object as null, so removing the supporting
        // block makes the bomb fall again.
        if (m_object == null)
        {
            m_falling = true;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        GameObject obj = other.gameObject;
        if (obj.GetComponent<InvaderBloc>())
        {
            m_object = obj;
            m_falling = false;
        }

        if (obj.GetComponent<InvaderGround>())
        {
            m_object = obj;
            m_falling = false;
        }
    }

    void Burst()
    {
        GameObject explosion = Instantiate(ExplosionPrefab);
        explosion.transform.localPosition = transform.position;
        // Enemy = true makes the blast damage blocks and the pet instead of monsters.
        explosion.GetComponent<Explosion>().Enemy = true;

        Destroy(gameObject);
    }

}
