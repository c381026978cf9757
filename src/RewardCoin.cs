/*
 * A collectible coin launched with a random sideways speed and a fixed upward speed, then pulled
 * down each frame until its sprite reaches y = -3, where it rests. Touching the pet adds a coin,
 * reports an achievement if a manager exists, plays a sound, spawns an effect and destroys the
 * coin. A resting coin jumps toward the pet once when the game is over. Every coin is destroyed
 * after MaxLifeTime seconds.
 */
using DG.Tweening;
using UnityEngine;

public class RewardCoin : MonoBehaviour
{

	public GameObject destroyFX;
	public Vector3 destroyFXOffset;

	public bool GameOverTriggered;

	private Vector3 m_localSpeed;

	public float XDamping = 0.02f;
	public float MaxYSpeed = 10f;
	public float GravityFactor = 1f;
	public float MaxLifeTime = 3f;
	public Vector2 StartSpeed = new Vector2(3.3f, 2.5f);

	private SpriteRenderer _sprite;

	private bool m_falling = true;
	private float m_lifeTime;

	public void Start()
	{
		// Random.value lies in [0, 1], so with the default StartSpeed the horizontal speed is
		// between -1.65 and 1.65.
		m_localSpeed = new Vector3(StartSpeed.x * (Random.value - 0.5f), StartSpeed.y, 0);
		_sprite = GetComponentInChildren<SpriteRenderer>();
	}

	private void OnDestroy()
	{
		// Stops any DOJump tween on this transform so it does not keep running on a destroyed
		// object.
		this.transform.DOKill();
	}

	public void Update()
	{
		m_lifeTime += Time.deltaTime;

		if (m_falling)
		{
			// Damping and gravity are applied once per frame rather than per second; only the
			// resulting speed is scaled by deltaTime.
			m_localSpeed.x *= 1 - XDamping;
			m_localSpeed.y -= GravityFactor;
			// The vertical speed is limited to ±MaxYSpeed (default 10).
			m_localSpeed.y = Mathf.Clamp(m_localSpeed.y, -MaxYSpeed, MaxYSpeed);

			transform.position += m_localSpeed * Time.deltaTime;
		}
		else if (InvaderGameHandler.Instance.IsGameOver() && !GameOverTriggered)
		{
			// Setting the flag first ensures the jump toward the pet starts only once.
			GameOverTriggered = true;
			transform.DOJump(InvaderPet.Instance.transform.position, 2, 1, 1);
		}

		if (m_lifeTime > MaxLifeTime)
		{
			Destroy(gameObject);
		}

		if (_sprite.bounds.min.y < -3)
		{
			// Snaps the coin up by half its sprite height so it rests on y = -3, and ends the
			// fall.
			transform.position = new Vector3(transform.position.x, -3 + _sprite.bounds.size.y / 2, 0);
			m_falling = false;
		}
	}


	private void OnTriggerEnter2D(Collider2D other)
	{
		var pet = other.GetComponent<InvaderPet>();
		if (pet != null)
		{
			++CommonMiniGameHandler.Instance.Coins;
			if (AchievementManager.Instance != null)
			{
				AchievementManager.Instance.UpdateAchievementValue(AchievementEvent.CollectPieces, 1);
			}
			Instantiate(destroyFX, transform.position + destroyFXOffset, Quaternion.identity);
			Pelnerix.OMG.Audio.AudioManager.Play("event:/GAME/Invader/GAM_Invader_Coin");
			Destroy(gameObject);
		}
	}
}
