/*
 * A projectile that travels along its own up axis, accelerating toward MaxSpeed, and is removed
 * once its sprite leaves the vertical screen range. An enemy rocket spawns an enemy explosion of
 * radius 0.6 and destroys itself on hitting InvaderBloc, the pet or the ground. A player rocket
 * damages or kills the monster it touches, spawns an explosion one unit above, and destroys
 * itself. The screen bound is computed once in Start from the main camera.
 */
using Pelnerix.OMG.Audio;
using UnityEngine;

public class Rocket : MonoBehaviour
{
    public bool Enemy;

    public GameObject ExplosionPrefab;
    private Vector3 _screenSize;

    public float MaxSpeed = 30f;
    private float CurrentSpeed = 5f;

    private void Start()
	{
	    // The top-right screen corner in world space; its y is used as the top edge and its
	    // negative as the bottom edge.
	    _screenSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
    }

	private void Update ()
	{
	    // The sprite is looked up again on every frame.
	    var sprite = GetComponentInChildren<SpriteRenderer>();

	    if (sprite.bounds.max.y < -_screenSize.y || sprite.bounds.min.y > _screenSize.y)
	    {
	        DestroyObject(gameObject);
	    }

        // Speed starts at 5 and gains 5 per second, so the default MaxSpeed of 30 is reached after
        // 5 seconds.
        CurrentSpeed += Time.deltaTime * 5f;
        CurrentSpeed = Mathf.Clamp(CurrentSpeed, 0, MaxSpeed);

        transform.position += transform.up * Time.deltaTime * CurrentSpeed;
    }


    private void OnTriggerEnter2D(Collider2D other)
    {
        GameObject obj = other.gameObject;
        if (Enemy)
        {
            if (obj.GetComponent<InvaderBloc>())
            {
                GameObject explosion = Instantiate(ExplosionPrefab);
                explosion.transform.localPosition = transform.position;
                explosion.GetComponent<Explosion>().Enemy = true;
                // MaxRadius is set before the explosion's Start runs, so its collider uses 0.6
                // instead of the default 0.3.
                explosion.GetComponent<Explosion>().MaxRadius = 0.6f;

                Destroy(gameObject);
            }
            // The sound plays on every trigger contact of an enemy rocket, whatever the other
            // object is.
            AudioManager.Play("event:/GAME/Invader/GAM_Invader_MobExplode");
            if (obj.GetComponent<InvaderPet>())
            {
                GameObject explosion = Instantiate(ExplosionPrefab);
                explosion.transform.localPosition = transform.position;
                explosion.GetComponent<Explosion>().Enemy = true;
                explosion.GetComponent<Explosion>().MaxRadius = 0.6f;

                Destroy(gameObject);
            }
            if (obj.GetComponent<InvaderGround>())
            {
                GameObject explosion = Instantiate(ExplosionPrefab);
                explosion.transform.localPosition = transform.position;
                explosion.GetComponent<Explosion>().Enemy = true;
                explosion.GetComponent<Explosion>().MaxRadius = 0.6f;

                Destroy(gameObject);
            }
        }
        else
        {
            if (obj.GetComponent<InvaderMonster>() || obj.GetComponent<InvaderMonsterSpecial>())
            {
                GameObject explosion = Instantiate(ExplosionPrefab);
                // The explosion keeps Enemy false, so it can also damage other monsters within its
                // radius.
                explosion.transform.localPosition = transform.position + Vector3.up;
                if (other.GetComponent<InvaderMonster>())
                {
                    other.GetComponent<InvaderMonster>().Hit();
                }
                if (other.GetComponent<InvaderMonsterSpecial>())
                {
                    other.GetComponent<InvaderMonsterSpecial>().Kill();
                }
                Destroy(gameObject);
            }
        }
    }
}
