/*
 * A collectible that applies its effect by Type when collected. KAMA adds 5 to 14 coins, each with
 * its own effect; INVUL shields the snake; BOMB queues a BLACK snake part. It lives 10 s plus one
 * second per snake body part, capped at 20 s, fades in a loop for its last 3 s, then destroys
 * itself.
 */
using DG.Tweening;
using UnityEngine;

public class SnakeBonus : SnakePiece
{
	public SnakeBonusType Type;

	public GameObject CoinCollectPrefab;

	public GameObject DestroyFx;

	public SpriteRenderer Icon;

	private float _currentTime;

	private bool _blinking;

	private const float MaxDuration = 20f;

	private float _duration = 10f;

	private void Start()
	{
		// With 6 body parts the lifetime is 16 s; with 12 or more it caps at 20 s.
		_duration = Mathf.Min(20f, _duration + (float)SnakeGameHandler.Instance.Snake.SnakeParts.Count);
	}

	public void OnCollect()
	{
		if (Type == SnakeBonusType.KAMA)
		{
			Pelnerix.OMG.Audio.AudioManager.Play("event:/GAME/Snake/GAM_Snake_Coin");
			for (int i = Random.Range(5, 15); i > 0; i--)
			{
				CommonMiniGameHandler.Instance.Coins++;
				Object.Instantiate(CoinCollectPrefab, base.transform.position, Quaternion.identity);
			}
		}
		if (Type == SnakeBonusType.INVUL)
		{
			SnakeGameHandler.Instance.Snake.OnInvulnerability();
		}
		if (Type == SnakeBonusType.BOMB)
		{
			SnakeGameHandler.Instance.Snake.AddPart(SnakePartType.BLACK);
		}
		Destroy();
	}

	private void OnDestroy()
	{
		// Stops the looping fade tween when the object is destroyed.
		Icon.DOKill();
	}

	private void Update()
	{
		_currentTime += Time.deltaTime;
		if (!_blinking && _currentTime >= _duration - 3f)
		{
			_blinking = true;
			Icon.DOFade(0f, 0.5f).SetEase(Ease.InOutFlash).SetLoops(-1);
		}
		if (_currentTime >= _duration)
		{
			Object.Destroy(base.gameObject);
			Dying = true;
		}
	}

	public void Destroy()
	{
		Dying = true;
		Object.Instantiate(DestroyFx, base.transform.position, Quaternion.identity);
		Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Touching other pieces has no effect for a bonus.
	/// </summary>
	public override void OnTouchPiece(SnakePiece snakePiece)
	{
	}
}
