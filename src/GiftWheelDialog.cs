/*
 * Builds a spinning wheel of gifts. Start spawns one icon per GiftList entry under Panel, spacing
 * the icons evenly by angle, and places each on a circle of radius 150 around Panel's anchored
 * position. It then starts the rotation: one full turn on the configured curve, followed by an
 * endless linear loop. StopWheel replaces that loop with three linear turns, the last of which is
 * given an OutBack ease.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class GiftWheelDialog : MonoBehaviour
{
	[Serializable]
	public struct Gift
	{
		public Texture2D Icon;
		public int ItemId;
		public int ItemQuantity;
		public int SoftCurrency;
		public int HardCurrency;
	}

	public List<Gift> GiftList = new List<Gift>();
	public GameObject GiftPrefab;
	public RectTransform Panel;
	public AnimationCurve WheelStartAnimationCurve;

	private int _rewardCount;
	/// <summary>
	/// Maps each spawned gift object to its angle in radians. SpawnGift fills it and
	/// SetRewardAtAngle rewrites it.
	/// </summary>
	private readonly Dictionary<GameObject, float> _giftDictionary = new Dictionary<GameObject, float>();
	private Tweener _wheelTweener;

	private void Start()
	{
		_rewardCount = GiftList.Count;
		for (int i = 0; i < _rewardCount; i++)
		{
			// Example with 4 gifts: the step is 2π/4, giving angles 0, π/2, π and 3π/2.
			SpawnGift(GiftList[i], ((2 * Mathf.PI) / _rewardCount) * i);
		}

		InitWheel();
	}

	private void InitWheel()
	{
		// The keys are copied so the loop is not enumerating the dictionary while SetRewardAtAngle
		// writes to it.
		List<GameObject> giftKeys = new List<GameObject>(_giftDictionary.Keys);
		foreach (GameObject gift in giftKeys)
		{
			float angle = _giftDictionary[gift];
			
			angle %= 2 * Mathf.PI;
			SetRewardAtAngle(angle, gift);
		}

		// Each tween adds one full turn about the negative z axis over one second. OnComplete
		// hands over to an endless linear loop, and SetAutoKill(false) keeps that loop alive so
		// StopWheel can still use it.
		_wheelTweener = Panel.DOLocalRotate(Vector3.back * 360, 1, RotateMode.LocalAxisAdd)
		                     .SetEase(WheelStartAnimationCurve)
		                     .OnComplete(() =>
		                     {
			                     _wheelTweener = Panel.DOLocalRotate(Vector3.back * 360, 1, RotateMode.LocalAxisAdd)
			                                          .SetEase(Ease.Linear)
			                                          .SetLoops(-1)
			                                          .SetAutoKill(false);
		                     });
	}

	public void StopWheel()
	{
		StartCoroutine(StopWheelInternal());
	}

	private IEnumerator StopWheelInternal()
	{
		// The completion callback is cleared first, because Kill(true) completes the tween and
		// would otherwise start the endless loop.
		_wheelTweener.OnComplete(null);
		_wheelTweener.Kill(true);
		yield return _wheelTweener.WaitForKill();
		Debug.LogError("POUAIT");

		_wheelTweener = Panel.DOLocalRotate(Vector3.back * 360, 1, RotateMode.LocalAxisAdd)
		                     .SetEase(Ease.Linear)
		                     .SetLoops(3);

		// Waits until two of the three linear turns have elapsed, then switches the ease to
		// OutBack with overshoot 2.
		yield return _wheelTweener.WaitForElapsedLoops(2);
		yield return _wheelTweener.SetEase(Ease.OutBack, 2);
		Debug.LogError("POUAIT 2");
	}

	private void SetRewardAtAngle(float angle, GameObject gift)
	{
		RectTransform reward = gift.GetComponent<RectTransform>();
		RectTransform parent = Panel.GetComponent<RectTransform>();
		var radius = 150;

		// Example: an angle of π/2 gives cos 0 and sin 1, so the gift sits 150 units above Panel's
		// anchored position.
		var y = parent.anchoredPosition.y + Mathf.Sin(angle) * radius;
		var x = parent.anchoredPosition.x + Mathf.Cos(angle) * radius;
		reward.anchoredPosition = new Vector3(x, y);
		_giftDictionary[gift] = angle;
	}

	private void SpawnGift(Gift gift, float angle)
	{
		var giftObject = Instantiate(GiftPrefab);
		giftObject.GetComponent<UnityEngine.UI.Image>().sprite = DrarovioUtils.CreateSpriteFromTexture(gift.Icon);
		// Shows the first positive amount, checking item quantity, then soft currency, then hard
		// currency. The result is -1 when none is positive, and the prefab's text is then left
		// unchanged.
		var displayedValue = gift.ItemQuantity > 0
			? gift.ItemQuantity
			: gift.SoftCurrency > 0
				? gift.SoftCurrency
				: gift.HardCurrency > 0
					? gift.HardCurrency
					: -1;
		if (displayedValue > 0)
			giftObject.GetComponentInChildren<UnityEngine.UI.Text>().text = "x " + displayedValue;
		giftObject.GetComponent<RectTransform>().SetParent(Panel);
		_giftDictionary.Add(giftObject, angle);
	}

	private void Update()
	{
	}
}
