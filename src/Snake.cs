/*
 * Drives a grid snake. Each frame it runs its timers, reads touch swipes as turns and, every
 * 1/CurrentSpeed seconds, steps the head and body through SnakeGameHandler. The first turn
 * accepted in a step is applied at once through _newDirection. Turns after it wait in
 * _movesBuffer, and Move applies one per step. Growth is queued in _partsToAdd: while that queue
 * is non-empty, a step spawns a new part in the cell the head just left instead of moving the
 * body. A BLACK part starts a countdown coroutine that kills it and every part behind it.
 */
using System.Collections;
using System.Collections.Generic;
using Pelnerix.OMG.Audio;
using DG.Tweening;
using UnityEngine;

public class Snake : MonoBehaviour
{
	private const float BaseSpeed = 2f;

	public List<SnakePart> SnakeParts = new List<SnakePart>();

	public GameObject SnakePartPrefab;

	[HideInInspector]
	public SnakePart Head;

	private Vector2 _newDirection = Vector2.down;

	/// <summary>
	/// Turns accepted after one was already applied this step; Move applies the first entry after
	/// each step.
	/// </summary>
	private LinkedList<Vector2> _movesBuffer = new LinkedList<Vector2>();

	/// <summary>
	/// Part types waiting to be spawned, one per Move.
	/// </summary>
	private LinkedList<SnakePartType> _partsToAdd = new LinkedList<SnakePartType>();

	public float CurrentSpeed;

	private Vector2 _deltaPosition = Vector2.zero;

	public GameObject FxShield;

	public GameObject FxBombSmall;

	public GameObject FxBombBig;

	/// <summary>
	/// Seconds of shield left; IsInvulnerable treats any positive value as shielded.
	/// </summary>
	private float _invulnerabilityDuration;

	/// <summary>
	/// One-second ticker for the length-20 achievement.
	/// </summary>
	private float _achievementLength20Duration;

	private float _moveTimer;

	private GameObject _fxShield;

	/// <summary>
	/// Vector3.forward is used as a marker meaning no swipe is in progress.
	/// </summary>
	private Vector3 _touchStartPos;

	private bool _shieldBlinking;

	private void Start()
	{
		_moveTimer = 0f;
		// Starts on cell [5,5] with no extra body parts.
		Respawn(SnakeGameHandler.Instance.SnakeBoard[5, 5], 0);
	}

	public void Respawn(SnakeCell cell, int partsCountBeforeDeath)
	{
		Head = CreateNewPart(SnakePartType.HEAD, cell, Vector2.down);
		// The lost body parts are queued rather than placed, so the body grows back one part per
		// step.
		AddPart(SnakePartType.BODY, partsCountBeforeDeath);
		// Speed in cells per second: Level 5 gives 2.5, so one step every 0.4 s.
		CurrentSpeed = 2f + (float)CommonMiniGameHandler.Instance.Level * 0.1f;
	}

	private void Update()
	{
		if (CommonMiniGameHandler.Instance.IsGameOver())
		{
			return;
		}
		// While the snake has 20 or more parts, this reports one increment per second; below 20
		// the timer stays at 0, so the check runs every frame.
		if (_achievementLength20Duration > 0f)
		{
			_achievementLength20Duration -= Time.deltaTime;
		}
		if (_achievementLength20Duration <= 0f)
		{
			if (SnakeParts.Count >= 20)
			{
				_achievementLength20Duration = 1f;
				AchievementManager.Instance.UpdateAchievementValue(AchievementEvent.SnakeLength20Duration, 1);
			}
			else
			{
				_achievementLength20Duration = 0f;
			}
		}
		if (_invulnerabilityDuration > 0f && _fxShield != null)
		{
			// Blinking starts once, when less than 3 s of the 10 s shield remain.
			if (!_shieldBlinking && _invulnerabilityDuration < 3f)
			{
				Animator animator = _fxShield.GetComponent<Animator>();
				animator.SetTrigger("blink");
				_shieldBlinking = true;
			}
			_invulnerabilityDuration -= Time.deltaTime;
		}
		else if (_fxShield != null)
		{
			// Reached when the shield time has run out but the shield effect still exists.
			OnShieldDestroy();
		}
		ChangeSnakeDirectionNew();
		_moveTimer += Time.deltaTime;
		if (_moveTimer >= OneCellDuration())
		{
			// The timer is reset rather than reduced, so time beyond the step length is dropped.
			_moveTimer = 0f;
			Move();
		}
	}

	public void OnShieldDestroy()
	{
		_invulnerabilityDuration = 0f;
		_fxShield.GetComponent<Animator>().SetTrigger("close");
		_fxShield = null;
		_shieldBlinking = false;
	}

	private float OneCellDuration()
	{
		return 1f / CurrentSpeed;
	}

	private void ChangeSnakeDirectionNew()
	{
		ProcessTouchDeviceInput();
	}

	private void ProcessTouchDeviceInput()
	{
		if (Input.touchCount <= 0)
		{
			return;
		}
		Vector2 position = Input.GetTouch(0).position;
		Touch touch = Input.GetTouch(0);
		Vector3 current = Camera.main.ScreenToWorldPoint(position);
		switch (touch.phase)
		{
		case TouchPhase.Began:
			_touchStartPos = current;
			break;
		case TouchPhase.Ended:
		case TouchPhase.Canceled:
			_touchStartPos = Vector3.forward;
			break;
		case TouchPhase.Moved:
			// A drag must travel more than 0.5 world units. After an accepted turn the start point
			// moves to the current point, so one long drag can make several turns.
			if (!(_touchStartPos == Vector3.forward) && Vector3.Distance(_touchStartPos, current) > 0.5f && ApplyNewPosition(current))
			{
				_touchStartPos = current;
			}
			break;
		}
	}

	private bool ApplyNewPosition(Vector3 currentPos)
	{
		Vector2 gestureDirectionNew = GetGestureDirectionNew(currentPos);
		// Checks against the last queued turn, or the head direction if none is queued. A gesture
		// sharing an x or y value with it is rejected. For example, heading down (0,-1), up (0,1)
		// fails on x, while left (-1,0) passes.
		Vector2 vector = ((_movesBuffer.Last != null) ? _movesBuffer.Last.Value : Head.Direction);
		if (Mathf.Approximately(vector.x, gestureDirectionNew.x) || Mathf.Approximately(vector.y, gestureDirectionNew.y))
		{
			return false;
		}
		// A non-zero _newDirection means a turn was already applied since the last step, so this
		// one is queued.
		if (_newDirection != Vector2.zero)
		{
			_movesBuffer.AddLast(gestureDirectionNew);
		}
		else
		{
			_newDirection = gestureDirectionNew;
			ChangeDirection();
		}
		return true;
	}

	/// <summary>
	/// Mouse version of the touch drag logic, plus arrow keys.
	/// </summary>
	private void ProcessEditorInput()
	{
		KeyboardInput();
		Vector3 mousePosition = Input.mousePosition;
		Vector3 vector = Camera.main.ScreenToWorldPoint(mousePosition);
		if (Input.GetMouseButtonDown(0))
		{
			_touchStartPos = vector;
		}
		if (Input.GetMouseButton(0))
		{
			if (_touchStartPos == Vector3.forward)
			{
				return;
			}
			Debug.Log("DIST=" + Vector3.Distance(_touchStartPos, vector));
			if (Vector3.Distance(_touchStartPos, vector) > 0.5f && ApplyNewPosition(vector))
			{
				_touchStartPos = vector;
			}
		}
		if (Input.GetMouseButtonUp(0))
		{
			_touchStartPos = Vector3.forward;
		}
	}

	private void KeyboardInput()
	{
		Vector2 direction;
		if (Input.GetKeyDown(KeyCode.DownArrow))
		{
			direction = Vector2.down;
		}
		else if (Input.GetKeyDown(KeyCode.UpArrow))
		{
			direction = Vector2.up;
		}
		else if (Input.GetKeyDown(KeyCode.LeftArrow))
		{
			direction = Vector2.left;
		}
		else
		{
			if (!Input.GetKeyDown(KeyCode.RightArrow))
			{
				return;
			}
			direction = Vector2.right;
		}
		SetNewDirection(direction);
	}

	/// <summary>
	/// Uses the same reject-and-queue rule as ApplyNewPosition, for keys and on-screen buttons.
	/// </summary>
	private void SetNewDirection(Vector2 dir)
	{
		Vector2 vector = ((_movesBuffer.Last != null) ? _movesBuffer.Last.Value : Head.Direction);
		if (Mathf.Approximately(vector.x, dir.x) || Mathf.Approximately(vector.y, dir.y))
		{
			return;
		}
		if (_newDirection != Vector2.zero)
		{
			_movesBuffer.AddLast(dir);
			return;
		}
		_newDirection = dir;
		ChangeDirection();
	}

	public void ButtonLeft()
	{
		SetNewDirection(Vector2.left);
	}

	public void ButtonRight()
	{
		SetNewDirection(Vector2.right);
	}

	public void ButtonUp()
	{
		SetNewDirection(Vector2.up);
	}

	public void ButtonDown()
	{
		SetNewDirection(Vector2.down);
	}

	private Vector2 GetGestureDirectionNew(Vector3 currentPos)
	{
		Vector3 vector = currentPos - _touchStartPos;
		Debug.Log("deltaX=" + vector.x + " deltaY=" + vector.y);
		// The larger axis of the drag wins, and ties go vertical: a delta of (0.3, -0.6) gives
		// down.
		if (Mathf.Abs(vector.x) > Mathf.Abs(vector.y))
		{
			return (!(vector.x > 0f)) ? Vector2.left : Vector2.right;
		}
		return (!(vector.y > 0f)) ? Vector2.down : Vector2.up;
	}

	private void Move()
	{
		// The head's old cell is saved before moving, because a new part is placed there.
		int x = Head.X;
		int y = Head.Y;
		AudioManager.Play("event:/GAME/Snake/GAM_Snake_PlayerMove");
		SnakeGameHandler.Instance.MovePiece(Head, OneCellDuration());
		if (_partsToAdd.Count > 0)
		{
			SnakePartType value = _partsToAdd.First.Value;
			SnakePart snakePart = CreateNewPart(value, SnakeGameHandler.Instance.SnakeBoard[x, y], Head.Direction);
			// Inserting at index 0 puts the new part just behind the head, while the rest of the
			// body stays still, so length grows by one.
			SnakeParts.Insert(0, snakePart);
			if (value == SnakePartType.BLACK)
			{
				StartCoroutine(BlackExplosion(snakePart));
			}
			AchievementManager.Instance.SetAchievementValue(AchievementEvent.SnakeLength, SnakeParts.Count);
			_partsToAdd.RemoveFirst();
		}
		else
		{
			for (int i = 0; i < SnakeParts.Count; i++)
			{
				SnakePart p = SnakeParts[i];
				SnakeGameHandler.Instance.MovePiece(p, OneCellDuration());
			}
			// Runs from the tail forward so each part copies its predecessor's direction before
			// that direction is overwritten.
			for (int index = SnakeParts.Count - 1; index >= 0; index--)
			{
				SnakePart part = SnakeParts[index];
				part.Direction = ((index != 0) ? SnakeParts[index - 1] : Head).Direction;
			}
		}
		if (_movesBuffer.IsEmpty())
		{
			// An empty buffer clears _newDirection, so the next input turns the head at once.
			_newDirection = Vector2.zero;
			return;
		}
		_newDirection = _movesBuffer.First.Value;
		ChangeDirection();
		_movesBuffer.RemoveFirst();
	}

	private void ChangeDirection()
	{
		if (_newDirection != Vector2.zero)
		{
			Head.Direction = _newDirection;
		}
	}

	private IEnumerator BlackExplosion(SnakePart snakePart)
	{
		// Punches ten times with waits of 1.0, 0.9 … 0.1 s (5.5 s in all), stopping early if the
		// part dies.
		for (float count = 10f; count > 0f; count -= 1f)
		{
			if (snakePart == null || snakePart.Dying)
			{
				break;
			}
			snakePart.transform.DOPunchScale(Vector3.one * 0.5f, 0.1f);
			yield return new WaitForSeconds(count / 10f);
		}
		if (snakePart == null || snakePart.Dying)
		{
			yield break;
		}
		Object.Instantiate(FxBombBig, snakePart.transform.position, new Quaternion(0f, 0f, 0f, 1f));
		AudioManager.Play("event:/GAME/Snake/GAM_Snake_Explosion");
		bool blackReached = false;
		List<SnakePart> partsToHit = new List<SnakePart>();
		// Marks every part from the black one to the tail as Dying first, then kills them one per
		// 0.1 s.
		foreach (SnakePart part in SnakeParts)
		{
			if (part == snakePart)
			{
				blackReached = true;
			}
			if (blackReached)
			{
				partsToHit.Add(part);
				part.Dying = true;
			}
		}
		foreach (SnakePart item in partsToHit)
		{
			item.OnDead();
			Object.Instantiate(FxBombSmall, item.transform.position, new Quaternion(0f, 0f, 0f, 1f));
			yield return new WaitForSeconds(0.1f);
			AudioManager.Play("event:/GAME/Snake/GAM_Snake_Explosion");
		}
	}

	private SnakePart CreateNewPart(SnakePartType snakePartType, SnakeCell cell, Vector2 direction)
	{
		SnakePart snakePart = Object.Instantiate(SnakePartPrefab).GetComponent<SnakePart>();
		snakePart.SnakePartType = snakePartType;
		snakePart.transform.SetParent(transform);
		snakePart.transform.position = cell.transform.position;
		snakePart.Direction = direction;
		// A new part at once touches the most valuable piece already in its cell, before
		// registering itself in that cell.
		SnakePiece mostValuableContainingPiece = cell.GetMostValuableContainingPiece();
		if (mostValuableContainingPiece != null)
		{
			snakePart.OnTouchPiece(mostValuableContainingPiece);
		}
		cell.AddContaining(snakePart);
		return snakePart;
	}

	public void AddPart(SnakePartType snakePartType, int count = 1)
	{
		for (int i = 0; i < count; i++)
		{
			_partsToAdd.AddLast(snakePartType);
		}
	}

	public void OnInvulnerability()
	{
		_invulnerabilityDuration = 10f;
		if (_fxShield != null)
		{
			Object.Destroy(_fxShield);
		}
		_fxShield = Object.Instantiate(FxShield);
		_fxShield.transform.SetParent(Head.Visual.transform);
		_fxShield.transform.localPosition = Vector3.zero;
	}

	public bool IsInvulnerable()
	{
		return _invulnerabilityDuration > 0f;
	}

	public int GetPartIndex(SnakePart snakePart)
	{
		if (snakePart == Head)
		{
			return 0;
		}
		// The head is index 0 and body parts shift up by one; a part not in the list gives 0,
		// since IndexOf returns -1.
		return SnakeParts.IndexOf(snakePart) + 1;
	}
}
