/*
 * A short-lived blast that damages whatever enters its circle trigger. Its targets depend on
 * Enemy: enemy blasts hit InvaderBloc and the pet, others hit InvaderMonster and
 * InvaderMonsterSpecial. The object lives one second, but its collider only stays on for roughly
 * the first 0.1 s.
 */
using Pelnerix.OMG.Audio;
using UnityEngine;

public class Explosion : MonoBehaviour {

    private const float Duration = 1f;
    private float CurrentDuration;
    private CircleCollider2D circleCollider2D;

    public float MaxRadius = 0.3f;
    public bool Enemy;

    private void Start()
    {
        CurrentDuration = Duration;

        circleCollider2D = GetComponent<CircleCollider2D>();
        // The radius is applied in Start. This lets a spawner set MaxRadius right after
        // Instantiate, as Rocket does with 0.6, and still have it take effect.
        circleCollider2D.radius = MaxRadius;
    }
    private void Update () {
        if (CurrentDuration <= 0f)
        {
            Destroy(gameObject);
        }

        float percent = CurrentDuration / Duration;
        // Once CurrentDuration falls below 0.9, the collider turns off, so only objects
        // overlapping in the first frames are hit.
        if (CurrentDuration < (Duration - 0.1f))
        {
            circleCollider2D.enabled = false;
        }
        CurrentDuration -= Time.deltaTime;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (Enemy)
        {
            if (other.GetComponent<InvaderBloc>())
            {
                other.GetComponent<InvaderBloc>().OnHit();
            }
            if (other.GetComponent<InvaderPet>())
            {
                // The pet is hit through its singleton rather than through the component that was
                // touched.
                InvaderPet.Instance.OnPetHit();
            }
        }
        else
        {
            if (other.GetComponent<InvaderMonster>())
            {
                other.GetComponent<InvaderMonster>().Hit();
            }
            if (other.GetComponent<InvaderMonsterSpecial>())
            {
                other.GetComponent<InvaderMonsterSpecial>().Kill();
            }
            
        }
    }
}
