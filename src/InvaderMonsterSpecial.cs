/*
 * Crosses the screen leftward as a bonus target; it is hidden once it leaves the screen and, when
 * shot, it scores and always drops a bonus.
 */
using UnityEngine;

public class InvaderMonsterSpecial : MonoBehaviour
{
    public int Score;

    private Vector3 _screenSize;
    public int Speed = 2;

    private void Start()
    {
        // The top-right screen corner in world space; its negated x is the exit point on the left.
        _screenSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0f));
    }

	void Update()
	{
		this.transform.position += Vector3.left * Time.deltaTime * Speed;
		if(GetComponent<SpriteRenderer>().bounds.max.x < -_screenSize.x)
		{
			this.gameObject.SetActive(false);
		}
	}

    void OnTriggerEnter2D(Collider2D other)
    {
        GameObject obj = other.gameObject;
        InvaderBullet bullet = obj.GetComponent<InvaderBullet>();
        // Only player bullets kill it; the bullet goes back to the pool.
        if (bullet != null && !bullet.Enemy)
        {
            obj.SetActive(false);
            Kill();
        }
    }

    public void Kill()
    {
        Pelnerix.OMG.Audio.AudioManager.Play("event:/GAME/Invader/GAM_Invader_MobExplode");

        InvaderGameHandler.Instance.OnSpecialMonsterKilled(this);

        GameObject bonus = InvaderGameHandler.Instance.GetBonus();
        bonus.transform.position = this.transform.position;

        Destroy(gameObject);
    }
}
