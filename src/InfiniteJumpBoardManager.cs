/*
 * Builds and keeps extending a vertical column of jump platforms, recycling them through per-type
 * object pools and adding coins, bonuses, meteors, milestones and the goal along the way.
 * InitBoard must run after Start, because it relies on the pool dictionary and screen extents that
 * Start fills in. InitBoard picks the platform types allowed at the level, lays out the first
 * twenty platforms and places the milestone markers. Each spawned platform is given a callback
 * that, when it scrolls below the camera, hides it and spawns the next index, so the column
 * advances until the level end is near. Countdowns shared across spawns decide when a special
 * platform type, a coin pair, a bonus or a meteor appears.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InfiniteJumpBoardManager : MonoBehaviour
{
	/// <summary>
	/// Singleton set in Awake; a second instance destroys its own GameObject.
	/// </summary>
	public static InfiniteJumpBoardManager Instance;
	/// <summary>
	/// Number of platforms laid out by InitBoard, and also the gap between bonuses after the first
	/// one.
	/// </summary>
	private const int StartPlatformCount = 20;

	public GameObject CoinPrefab;

	public GameObject SpikesPrefab;

	public GameObject MeteorPrefab;
	/// <summary>
	/// Indexed by level; after the first meteor, which comes on the fifteenth spawn, this is the
	/// number of platforms until the next one.
	/// </summary>
	public List<int> MeteorFrequency;

	public GameObject MilestonePrefab;

	public Canvas MilestonesCanvas;

	public GameObject GoalPrefab;

	public GameObject StartPrefab;

	[HideInInspector]
	public bool PetFalling;

	public InfiniteJumpSmoothFollowCamera SmoothCam;

	/// <summary>
	/// Last coin area tried, drawn as a wire cube in the editor; while it holds default bounds
	/// nothing is drawn.
	/// </summary>
	private Bounds _boundsTest;

	private GameObject _currentPlatform;


	/// <summary>
	/// Index of the last spawned platform; the parameterless SpawnNewPlatform continues one past
	/// it.
	/// </summary>
	private int _currentPlatformIndex;

	[Header("Pool")]
	public GameObjectPooler ClassicPooler;
	public GameObjectPooler SpeedPooler;
	public GameObjectPooler WeekPooler;
	public GameObjectPooler MovingPooler;
	/// <summary>
	/// Filled in Start with one pool per platform type; looking up a type with no entry throws
	/// KeyNotFoundException.
	/// </summary>
	public Dictionary<InfinitePlatformType, GameObjectPooler> m_poolerDictionnary;


	/// <summary>
	/// Platform index at which the next coin pair is placed; it grows by 5 each time it is reached.
	/// </summary>
	private int _futureCoinIndex;

	[Serializable]
	public class PlatformData
	{
		public float Weight;
		public InfinitePlatformType Type;
		/// <summary>
		/// Lowest level at which this type can appear; Frequency is indexed by level.
		/// </summary>
		public int AvailableAtLevel;
		public List<int> Frequency; //nb platform between each platform.

		/// <summary>
		/// Countdown of platforms until this type is chosen again; int.MaxValue when it never
		/// appears at this level.
		/// </summary>
		[HideInInspector]
		public int nextIn;
	}

	public List<PlatformData> PlatformDatas = new List<PlatformData>();

	public List<GameObject> BonusObject = new List<GameObject>();

	/// <summary>
	/// Filled by InitPlatformData with the entries allowed at the current level; only these are
	/// checked and counted down while spawning.
	/// </summary>
	[HideInInspector]
	public List<PlatformData> AvailablePlatformDatas = new List<PlatformData>();

	/// <summary>
	/// Platforms left until the next bonus; it starts at 15, then is reset to StartPlatformCount.
	/// </summary>
	private int m_nextBonusIn;
	private int _lastNormalIndex;

	/// <summary>
	/// Position of the platform at index 0; the milestones are placed relative to its y.
	/// </summary>
	[HideInInspector]
	public Vector3 HeadPlatformPos = Vector3.zero;

	private Vector3 _screenSizeViewPort;
	private Vector3 _screenSizeWorld;
	private float _totalPlatformPickWeight;

	/// <summary>
	/// Camera height at Start; platform 0 sits one spacing step above it.
	/// </summary>
	private float m_initialY;
	/// <summary>
	/// Bag of bonus prefabs: each drawn bonus is removed, and the bag is refilled from BonusObject
	/// when empty, so every bonus appears once before any repeats.
	/// </summary>
	private List<GameObject> BonusToSpawn;

	private int m_nextMeteorIn;

	void Awake()
	{
		if (Instance != null)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
	}

	void Start ()
	{
		m_poolerDictionnary = new Dictionary<InfinitePlatformType, GameObjectPooler>();
		m_poolerDictionnary.Add(InfinitePlatformType.Normal,ClassicPooler);
		m_poolerDictionnary.Add(InfinitePlatformType.BigJump,SpeedPooler);
		m_poolerDictionnary.Add(InfinitePlatformType.Fragile,WeekPooler);
		m_poolerDictionnary.Add(InfinitePlatformType.Moving,MovingPooler);
		_screenSizeViewPort = Camera.main.ScreenToViewportPoint(new Vector3(Screen.width, Screen.height, 0));
		// World point of the top-right screen corner; its x is used as the horizontal limit for
		// platforms, coins and meteors.
		_screenSizeWorld = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
		m_initialY = Camera.main.transform.position.y;
		m_nextBonusIn = 15;
		// Moves the coin index from 0 to 5, so the first coins appear at platform 5.
		ResetFutureCoinIndex();
	}

	void InitPlatformData(int level)
	{
		_totalPlatformPickWeight = 0f;
		foreach (PlatformData data in PlatformDatas)
		{
			if (data.AvailableAtLevel > level)
				continue;

			AvailablePlatformDatas.Add(data);
			_totalPlatformPickWeight += data.Weight;

			// Example: with Frequency {0, 4}, level 1 gives nextIn 4, while level 0 (value 0) or
			// level 2 (list too short) gives int.MaxValue, so the type is never picked.
			data.nextIn = (data.Frequency.Count > level && data.Frequency[level] > 0) ? data.Frequency[level] : int.MaxValue;
		}
	}

	public void InitBoard(int level)
	{
		InitPlatformData(level);
		// The first meteor comes on the fifteenth spawn.
		m_nextMeteorIn = 15;

		// Lays out indices 0 to 19, but SpawnNewPlatform silently skips any index that reaches the
		// level end.
		for (int i = 0; i < StartPlatformCount; i++)
		{
			SpawnNewPlatform(i);
		}

		// MileStone
		int milestoneCount = 10;
		// m runs from 0 to 10 inclusive: eleven markers 100 units apart above the first platform,
		// labelled 0 to 1000, and only the last one shows its line.
		for (int m = 0; m <= milestoneCount; m++)
		{
			GameObject go = GameObject.Instantiate(MilestonePrefab);
			go.name = "MileStone " + m;
			go.transform.SetParent(MilestonesCanvas.transform, false);
			float y = HeadPlatformPos.y + m * 100;
			go.transform.position = new Vector3(go.transform.position.x, y);
			go.GetComponentInChildren<Text>().text = (m * 100).ToString();
			go.transform.Find("pnl_line").gameObject.SetActive(m == milestoneCount);
		}
	}

	public void SpawnNewPlatform()
	{
		SpawnNewPlatform(_currentPlatformIndex + 1);
	}

	/// <summary>
	/// Top of the level in world y; for example, level 3 gives 75 + 45 = 120.
	/// </summary>
	public float LevelLenght()
	{
		int level = CommonMiniGameHandler.Instance.Level;
		return 75f + (float)level*15f;
	}

	public void SpawnGoal()
	{
		int level = CommonMiniGameHandler.Instance.Level;
		float y = LevelLenght();
		GameObject goal = GameObject.Instantiate(GoalPrefab);
		goal.name = "InfiniteJumpGoal";
		// The goal sits at x 0, exactly at the level length.
		Vector3 position = new Vector3(0f, y, -1f);
		goal.transform.position = position;
	}

	public void SpawnNewStart()
	{
		// Above 98% completion no start object is created.
		if (InfiniteJumpGameHandler.Instance.GetLevelCompletion() > 0.98f)
		{
			return; //no need to respawn the end.
		}
		GameObject go = GameObject.Instantiate(StartPrefab);
		go.name = "InfiniteJumpStart";
		// Placed at the camera's current height.
		Vector3 position = new Vector3(0f, Camera.main.transform.position.y, -1f);
		InfiniteJumpBoardObject go_board = go.GetComponent<InfiniteJumpBoardObject>();
		go_board.SmoothCam = SmoothCam;
		go.transform.position = position;
	}

	private float GetYFromIndex(int i, int level)
	{
		// Platforms are spaced 1 + level/100 apart above m_initialY; for example, index 4 at level
		// 10 is 5 * 1.1 = 5.5 above it.
		return ((float)(i + 1) * (1f + ((float)level / 100f)) + m_initialY);
	}

	void SpawnNewPlatform(int currentIndex)
	{
		int level = CommonMiniGameHandler.Instance.Level;
		bool isFirst = currentIndex == 0;

		float y = GetYFromIndex(currentIndex,level);
		float nextY = GetYFromIndex(currentIndex + 1,level);
		// Nothing spawns within one unit of the level end; at level 0 (length 75, spacing 1),
		// platforms whose y is 74 or more are skipped.
		if (y >= LevelLenght()-1f)
		{
			return; //Don't spawn new object, end is comming.
		}
		// The new platform will be the “following” type.
		InfinitePlatformType newPlatformType = InfinitePlatformType.Normal;
		// Index 0, and any platform whose next neighbour would lie within two units of the end,
		// stays Normal. Otherwise the first entry whose countdown reached zero wins, and other due
		// entries are taken on later spawns in list order.
		if (currentIndex > 0 && nextY < LevelLenght()-2f) // first one is normal
		{
			foreach (PlatformData data in AvailablePlatformDatas)
			{
				if (data.nextIn <= 0)
				{
					newPlatformType = data.Type;
					data.nextIn = data.Frequency[CommonMiniGameHandler.Instance.Level];
					break;
				}
			}
		}

		// Pooled objects are reused, so the name, scale, callback and type are set again on every
		// spawn.
		GameObject poolObject = m_poolerDictionnary[newPlatformType].GetPooledObject();
		poolObject.name = "InfiniteJumpPlatform "+currentIndex;
		poolObject.transform.localScale = new Vector3(1f,1f,1f);
		BoxCollider2D newCollider = poolObject.GetComponent<BoxCollider2D>();

		float sizeX;
		if (isFirst)
		{
			sizeX = 0f;
		}
		else
		{
			// The x range runs from -limit + collider width to limit - collider width, which keeps
			// the platform off the screen edges; the first platform is fixed at x 0.
			sizeX = -_screenSizeWorld.x + newCollider.size.x;
		}
		float minX = sizeX;

		float sizeXMax;
		if (isFirst)
		{
			sizeXMax = 0f;
		}
		else
		{
			sizeXMax = _screenSizeWorld.x - newCollider.size.x;
		}
		float maxX = sizeXMax;

		
		Vector3 position = new Vector3(UnityEngine.Random.Range(minX, maxX), y, -1f);
		poolObject.transform.position = position;

		InfiniteJumpBoardObject board = poolObject.GetComponent<InfiniteJumpBoardObject>();
		board.SmoothCam = SmoothCam;
		// When the platform scrolls away, its y is stored on the pet as DeadY and it is hidden,
		// which returns it to the pool. One new platform is then spawned above it, until the level
		// end stops spawning.
		board.OnObjectDisappear = (GameObject go) =>
		{
			InfiniteJumpPet.Instance.DeadY = go.transform.position.y;
			go.SetActive(false);
			SpawnNewPlatform();
		};

		InfiniteJumpPlatform platform = poolObject.GetComponent<InfiniteJumpPlatform>();
		// Decrement all nextIn.

		foreach (PlatformData data in AvailablePlatformDatas)
		{
			// Every countdown drops by one per platform, including the one just reset. A type with
			// frequency 3 is reset to 3 and at once drops to 2, so it comes back on every third
			// platform.
			data.nextIn--;
		}

		if (newPlatformType == InfinitePlatformType.Normal)
		{
			_lastNormalIndex = currentIndex;
		}

		platform.Type = newPlatformType;
		// Activated only after its type and position are set.
		poolObject.SetActive(true);


		_currentPlatformIndex = currentIndex;
		_currentPlatform = poolObject;
		if (isFirst)
		{
			HeadPlatformPos = position;
		}
		// Coins, bonus and meteor all read _currentPlatform, so they must run after it is updated
		// above.
		CheckInstanciateCoins();
		TrySpawnBonus();
		TrySpawnMeteor();
	}

	void OnDrawGizmos()
	{
		if (_boundsTest.Equals(default(Bounds)))
			return;

		Gizmos.DrawWireCube(_boundsTest.center, _boundsTest.size);
	}

	void LateUpdate()
	{
		Vector3 cameraPosition = SmoothCam.transform.position;
		// The board follows the camera's height and keeps x and z at zero.
		transform.position = new Vector3(0f, cameraPosition.y, 0f);
	}


	private void Update()
	{

	}

	void CheckInstanciateCoins()
	{
		if (InfiniteJumpGameHandler.Instance.VersusMode)
		{
			return;
		}

		// Coins are placed at platform indices 5, 10, 15 and so on.
		if (_currentPlatformIndex >= _futureCoinIndex)
		{
			ResetFutureCoinIndex();
			int randomCoinCount = 2;
			Bounds spriteBounds = CoinPrefab.GetComponent<SpriteRenderer>().bounds;
			Bounds randomCoinBounds;
			//Try find an empty space.
			int safeLoop = 128;
			// A random area is retried up to 128 times while it overlaps any 2D collider; after
			// that the last try is kept and an error is logged.
			do
			{
				randomCoinBounds = GetRandomCoinBounds(spriteBounds, randomCoinCount);
				safeLoop--;
			} while (CheckOverlap(randomCoinBounds) && safeLoop>0);
			_boundsTest = randomCoinBounds;
			if (safeLoop == 0)
			{
				Debug.LogError("No place found for coin spawn !");
			}
			for (int i = 0; i < randomCoinCount; i++)
			{
				GameObject coin = GameObject.Instantiate(CoinPrefab);
				InfiniteJumpBoardObject coinBoardObject = coin.GetComponent<InfiniteJumpBoardObject>();
				coinBoardObject.SmoothCam = SmoothCam;
				// Coins are simply hidden when they scroll away, not pooled.
				coinBoardObject.OnObjectDisappear = (GameObject go) =>
				{
					go.SetActive(false);
				};

				// The two coins sit 0.25 above the current platform, at x offsets +0.1 (i = 0) and
				// -0.1 (i = 1).
				coin.transform.position = _currentPlatform.transform.position + (Vector3.up * 0.25f) + new Vector3((0.5f - i) * 0.2f,0f,0f);
			}
		}
	}

	void ResetFutureCoinIndex()
	{
		_futureCoinIndex += 5;
	}

	void TrySpawnBonus()
	{
		m_nextBonusIn--;
		if (m_nextBonusIn <= 0)
		{
			// After the first bonus on the fifteenth spawn, one comes every twenty platforms.
			m_nextBonusIn = StartPlatformCount;

			if (BonusToSpawn == null || BonusToSpawn.Count == 0)
			{
				BonusToSpawn = new List<GameObject>();
				BonusToSpawn.AddRange(BonusObject);
				if (InfiniteJumpGameHandler.Instance.VersusMode)
				{
					// In versus mode the AIMANT and COIN bonuses are removed; looping backwards
					// keeps the remaining indices valid while removing.
					for (int i = BonusToSpawn.Count - 1; i >= 0 ; i--)
					{
						GameObject b = BonusToSpawn[i];
						if (b.GetComponentInChildren<InfiniteJumpBonus>().Type == InfiniteJumpBonusType.AIMANT ||
							b.GetComponentInChildren<InfiniteJumpBonus>().Type == InfiniteJumpBonusType.COIN)
							BonusToSpawn.Remove(b);
					}
				}
			}

			int r = (int)(UnityEngine.Random.value * BonusToSpawn.Count);

			GameObject newBonus = GameObject.Instantiate(BonusToSpawn[r]);
			// Spawned half a unit above the current platform.
			newBonus.transform.position = _currentPlatform.transform.position + Vector3.up * 0.5f;

			BonusToSpawn.RemoveAt(r);
		}
	}
	void TrySpawnMeteor()
	{
		m_nextMeteorIn--;
		if (m_nextMeteorIn <= 0)
		{
			// The level's frequency sets the gap until the next meteor.
			m_nextMeteorIn = MeteorFrequency[CommonMiniGameHandler.Instance.Level];
			GameObject newMeteor = GameObject.Instantiate(MeteorPrefab);
			Vector3 position = _currentPlatform.transform.position;
			// x is kept within 45% of the screen limit on either side of centre.
			position.x = (UnityEngine.Random.value - 0.5f) * _screenSizeWorld.x * 0.9f;
			newMeteor.transform.position = position;

			InfiniteJumpBoardObject board = newMeteor.GetComponent<InfiniteJumpBoardObject>();
			board.SmoothCam = SmoothCam;
			// The chance of moving is level/20: level 9 gives 45%, and level 20 or above always
			// moves.
			board.Moving = UnityEngine.Random.value > (1f - CommonMiniGameHandler.Instance.Level / 20f);
		}
	}

	private Bounds GetRandomCoinBounds(Bounds spriteBounds, int randomCoinCount)
	{
		float gameObjectY = _currentPlatform.transform.position.y;
		// The centre x can be anywhere between the screen limits, and y is from 1 unit above the
		// platform up to the screen-corner height above it; the height grows with the coin count.
		Vector3 center = new Vector3(UnityEngine.Random.Range(-_screenSizeWorld.x, _screenSizeWorld.x), UnityEngine.Random.Range(gameObjectY + 1, gameObjectY + _screenSizeWorld.y), -1);
		Bounds newBounds = new Bounds(center, new Vector3(spriteBounds.size.x, spriteBounds.size.y * randomCoinCount, 0.0f));
		return newBounds;
	}

	private bool CheckOverlap(Bounds bounds)
	{
		// Passes the top-left and bottom-right corners, which OverlapArea accepts as opposite
		// corners; the Collider2D result converts to true when any collider is found.
		Vector2 min = new Vector2(bounds.min.x, bounds.max.y);
		Vector2 max = new Vector2(bounds.max.x, bounds.min.y);

		Collider2D col = Physics2D.OverlapArea(min, max);
		return col;

	}
}
