using UnityEngine;

/// <summary>
/// The climbing pet. It falls under gravity and jumps again from any platform it lands on while
/// falling; the device tilt moves it sideways. Falling below DeadY or meeting a meteor costs a
/// life; the last life ends the game.
/// </summary>
public class InfiniteJumpPet : MonoBehaviour
{
	public static InfiniteJumpPet Instance;

	public Collider2D PetCollider;

	public GameObject ShieldPrefab;
	public GameObject MagnetPrefab;
	public GameObject HyperLightPrefab;

	public int StartLife = 3;
	public float Gravity = 20f;
	public float JumpSpeed = 10f;
	public float BigJumpSpeed = 16f;
	public float RocketSpeed = 20f;
	public float ParaChuteFallSpeed = 1f;
	public float TiltSpeed = 10f;

	[HideInInspector]
	public int m_lifePoint;
	[HideInInspector]
	public float DeadY;

	// A bonus is on while its time is above 0.
	[HideInInspector]
	public float MagnetTime = -1f;
	[HideInInspector]
	public float ParaChuteTime = -1f;
	[HideInInspector]
	public float ShieldTime = -1f;
	[HideInInspector]
	public float RocketTime = -1f;

	private int _lostLife;
	private float _speedY;
	private GameObject _shield;
	private GameObject _magnet;
	private GameObject _hyperLight;

	void Awake()
	{
		Instance = this;
		m_lifePoint = StartLife;
	}

	void Start()
	{
		// Until a platform leaves the screen, a quarter screen below the view is the limit.
		DeadY = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, -0.25f, 0f)).y;
	}

	public int RemainingLife()
	{
		return m_lifePoint;
	}

	public int LostLifeCount()
	{
		return _lostLife;
	}

	void Update()
	{
		if (!CommonMiniGameHandler.Instance.GameStarted || InfiniteJumpGameHandler.Instance.IsGameOver())
			return;

		float dt = Time.deltaTime;
		MagnetTime = Tick(MagnetTime, dt, ref _magnet);
		ShieldTime = Tick(ShieldTime, dt, ref _shield);
		RocketTime = Tick(RocketTime, dt, ref _hyperLight);
		ParaChuteTime -= dt;

		if (RocketTime > 0f)
		{
			_speedY = RocketSpeed;
		}
		else
		{
			_speedY -= Gravity * dt;
			if (ParaChuteTime > 0f)
			{
				_speedY = Mathf.Max(_speedY, -ParaChuteFallSpeed);
			}
		}

		// The view's half width keeps the pet on screen.
		float halfWidth = Camera.main.orthographicSize * Camera.main.aspect;
		Vector3 position = transform.position;
		position.x = Mathf.Clamp(position.x + Input.acceleration.x * TiltSpeed * dt, -halfWidth, halfWidth);
		position.y += _speedY * dt;
		transform.position = position;

		if (position.y < DeadY)
		{
			LoseLife();
		}
	}

	private static float Tick(float time, float dt, ref GameObject fx)
	{
		time -= dt;
		if (time <= 0f && fx != null)
		{
			Destroy(fx);
			fx = null;
		}
		return time;
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (InfiniteJumpGameHandler.Instance.IsGameOver())
			return;

		if (other.GetComponent<InfiniteJumpGoal>() != null)
		{
			CommonMiniGameHandler.Instance.OnGameOver(true);
			return;
		}

		InfiniteJumpBonus bonus = other.GetComponentInParent<InfiniteJumpBonus>();
		if (bonus != null)
		{
			bonus.OnCollect();
			return;
		}

		// Platforms only catch the pet on its way down, so it jumps through them from below.
		InfiniteJumpPlatform platform = other.GetComponent<InfiniteJumpPlatform>();
		if (platform != null)
		{
			if (_speedY <= 0f && RocketTime <= 0f)
			{
				_speedY = platform.Type == InfinitePlatformType.BigJump ? BigJumpSpeed : JumpSpeed;
				platform.OnJump();
			}
			return;
		}

		InfiniteJumpBoardObject boardObject = other.GetComponent<InfiniteJumpBoardObject>();
		if (boardObject == null)
			return;

		if (boardObject.Type == JumpObjectType.COIN)
		{
			CommonMiniGameHandler.Instance.Coins += 1;
			other.gameObject.SetActive(false);
		}
		else if (boardObject.Type == JumpObjectType.METEOR)
		{
			// A shield or the rocket breaks the meteor; otherwise it costs a life.
			other.gameObject.SetActive(false);
			if (ShieldTime <= 0f && RocketTime <= 0f)
			{
				LoseLife();
			}
		}
	}

	private void LoseLife()
	{
		_lostLife++;
		m_lifePoint--;
		if (m_lifePoint > 0)
		{
			Reborn();
			return;
		}

		PetCollider.enabled = false;
		CommonMiniGameHandler.Instance.OnGameOver(false);
	}

	public void SpawnShield()
	{
		_shield = SpawnFx(ShieldPrefab);
	}

	public void SpawnMagnet()
	{
		_magnet = SpawnFx(MagnetPrefab);
	}

	public void SpawnHyperLight()
	{
		_hyperLight = SpawnFx(HyperLightPrefab);
	}

	private GameObject SpawnFx(GameObject prefab)
	{
		return prefab == null ? null : Instantiate(prefab, transform, false);
	}

	/// <summary>
	/// Clears the bonuses and the fall speed before playing on.
	/// </summary>
	public void Restart()
	{
		MagnetTime = Tick(-1f, 0f, ref _magnet);
		ShieldTime = Tick(-1f, 0f, ref _shield);
		RocketTime = Tick(-1f, 0f, ref _hyperLight);
		ParaChuteTime = -1f;
		_speedY = 0f;
	}

	/// <summary>
	/// Puts the pet back in the middle of the view on a new start platform, jumping.
	/// </summary>
	public void Reborn()
	{
		InfiniteJumpBoardManager.Instance.SpawnNewStart();
		Vector3 camera = Camera.main.transform.position;
		transform.position = new Vector3(0f, camera.y + 0.5f, transform.position.z);
		_speedY = JumpSpeed;
	}
}
