/*
 * A beam projectile that moves vertically at 5 units per second for 2.2 seconds. It moves up for
 * the player and down when Enemy, and its collider is disabled in the final 20% of its life. An
 * enemy laser hits InvaderBloc and the pet and is destroyed by the ground. A player laser hits
 * monsters and passes through them.
 */
using UnityEngine;

public class Laser : MonoBehaviour {
	
	private const float MaxLenght = 40f;
	private const float Duration = 2.2f;
	private float CurrentDuration;
	private SpriteRenderer _sprite;
	public bool Enemy;

	private Collider2D _collider;

	private void Start()
	{
        CurrentDuration = Duration;
        _sprite = GetComponentInChildren<SpriteRenderer>();
        _collider = GetComponent<Collider2D>();
    }

	private void Update ()
	{
	    if (CurrentDuration <= 0f)
	    {
	        Destroy(gameObject);
	    }

	    var percent = CurrentDuration / Duration;

        // percent drops to 0.2 after 1.76 s, so the last 0.44 s of the beam cannot hit anything.
        _collider.enabled = percent > 0.2f;
        CurrentDuration -= Time.deltaTime;

	    // The sign picks the direction: +1 moves up for player lasers, -1 moves down for enemy
	    // ones.
	    transform.position += ((!Enemy) ? 1 : -1) * Vector3.up * Time.deltaTime * 5f;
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
                InvaderPet.Instance.OnPetHit();
            }
            if(other.GetComponent<InvaderGround>())
            {
                // Only enemy lasers stop at the ground. A player laser keeps going after hitting
                // monsters until its time runs out.
                Destroy(gameObject);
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
