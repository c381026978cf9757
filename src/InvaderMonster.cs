/*
 * Runs one grid monster: it scales in on spawn, fires its weapon when the handler picks it, and
 * takes player bullet hits. On death it notifies the handler, can drop a bonus, and destroys
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using Pelnerix.OMG.Audio;
using DG.Tweening;
using GAF.Core;
using UnityEngine;
using Random = UnityEngine.Random;

public class InvaderMonster : MonoBehaviour
{
    public int PositionIndex
    {
        // Flattened grid index; for example, X = 3, Y = 2 with a line length of 8 gives 19.
        get { return X + Y * InvaderGameHandler.Instance.MonsterLineLenght; }
    }

    public int Score;

    public int X;
    public int Y;

    public GameObject Visual;

	public GameObjectPooler BulletObjectPooler;
	public GameObject RocketPrefab;
	public GameObject LaserPrefab;
	public GameObject BombPrefab;
	public GameObject Shield;
	public GameObject explosionFX;

	public int CoinGiven = 1;

	public InvaderWeapons Weapon;
	public int LifePoint;
	public bool GiveBonus;
	public bool Stealth;
	private bool m_killed;
	public float _alphaTime;

	private bool m_isInvulnerable;
	private GAFBakedMovieClip m_gafObject;

	private void Start()
	{
		if (Shield)
			Shield.SetActive(false);

		Vector3 initialScale = transform.localScale;
		// The monster grows from zero to its authored scale over one second.
		transform.localScale = Vector3.zero;
		transform.DOScale(initialScale, 1.0f);

		m_gafObject = GetComponentInChildren<GAFBakedMovieClip>();
	}

	void Update()
	{
		if (Stealth)
        {
			// Stealth monsters are shielded and invulnerable while |cos(t)| >= 0.6, which repeats
			// every π seconds.
			float result = Mathf.Abs(Mathf.Cos(_alphaTime));
			_alphaTime += Time.deltaTime;
			Shield.SetActive(result >= 0.6f);
			m_isInvulnerable = result >= 0.6f;
        }
	}

	public void Shoot()
	{
		// A monster that is dying no longer fires.
		if (m_killed)
			return;

		switch(Weapon)
		{
		case InvaderWeapons.None:
			{
				AudioManager.Play("event:/GAME/Invader/GAM_Invader_MobShoot");

				// The pooled bullet is marked as an enemy bullet so that monsters ignore it and
				// the ground bursts it.
				GameObject bullet = BulletObjectPooler.GetPooledObject();
				bullet.GetComponent<InvaderBullet>().Enemy = true;
				bullet.transform.localPosition = this.transform.position + new Vector3(0, -1, 0);
				bullet.transform.up = Vector3.down;
				bullet.SetActive(true);
			}            
			break;

		case InvaderWeapons.RocketLauncher:
			{
				GameObject rocket = Instantiate(RocketPrefab);
				rocket.GetComponent<Rocket>().Enemy = true;
				rocket.GetComponent<Rocket>().MaxSpeed = 3f;
				rocket.transform.localPosition = this.transform.position + new Vector3(0, -1, 0);
				rocket.transform.up = Vector3.down;
				rocket.SetActive(true);
			}
			break;

		case InvaderWeapons.Laser:
			{
				GameObject laser = Instantiate(LaserPrefab);
				laser.GetComponent<Laser>().Enemy = true;
				laser.transform.up = Vector3.down;
				laser.transform.position = this.transform.position + new Vector3(0, -1, 0);
			}
			break;
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		GameObject obj = other.gameObject;
		InvaderBullet bullet = obj.GetComponent<InvaderBullet>();
		if (bullet != null && !bullet.Enemy)
		{
			// A player bullet is returned to the pool before the hit is applied.
			obj.SetActive(false);
			Hit();
		}
	}

	public void Hit()
	{

		if (InvaderGameHandler.Instance.IsGameOver())
			return;

		// Hits are ignored during the death animation and during invulnerability.
		if (m_killed || m_isInvulnerable) return;
		LifePoint--;

		if(LifePoint <= 0)
		{
			StartCoroutine(Kill());
		}
		else
		{
			StartCoroutine(HitCoroutine());
		}
	}

	IEnumerator HitCoroutine()
	{
		yield return FreezeTime();

		// After a hit the monster flashes white and is invulnerable for about 0.15 s.
		m_isInvulnerable = true;
		m_gafObject.setColorAndOffset(Color.white, new Vector4(1f, 1f, 1f, 0f));
		yield return new WaitForSeconds(0.05f);

		m_gafObject.setColorAndOffset(Color.white, new Vector4(0, 0, 0, 0));
		yield return new WaitForSeconds(0.1f);

		m_isInvulnerable = false;
	}

	IEnumerator FreezeTime()
	{
		const float timeAmount = 0.02f;
		float timeScale = 1f;
		// Freezes the game for 0.02 real seconds, then sets the time scale back to 1.
		Time.timeScale = 0;
		yield return new WaitForSecondsRealtime(timeAmount);
		Time.timeScale = timeScale;
	}

	public IEnumerator Kill()
	{
		AudioManager.Play("event:/GAME/Invader/GAM_Invader_MobExplode");

		// Set before the freeze so that shots and hits stop at once.
		m_killed = true;

		yield return FreezeTime();

		InvaderGameHandler.Instance.OnMonsterKilled(this);

		if (GiveBonus)
		{
			GameObject bonus = InvaderGameHandler.Instance.GetBonus();
			bonus.transform.position = this.transform.position;
		}

		Instantiate(explosionFX, transform.position, Quaternion.identity);
		Destroy(gameObject);
	}
}
