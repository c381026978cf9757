/*
 * Applies a collected pickup's effect according to its Type and then destroys the pickup's
 * GameObject.
 */
using System;
using UnityEngine;

public class InfiniteJumpBonus : MonoBehaviour
{
	public InfiniteJumpBonusType Type;

	public GameObject CoinCollectPrefab;
	public void OnCollect()
	{
		if (Type == InfiniteJumpBonusType.COIN)
		{
			// COIN adds twenty coins, spawning one collect effect per coin.
			for (int i = 0; i < 20; i++)
			{
				CommonMiniGameHandler.Instance.Coins+=1;
				GameObject.Instantiate(CoinCollectPrefab, this.transform.position, Quaternion.identity);
			}
		}
		if (Type == InfiniteJumpBonusType.PARA)
		{
			InfiniteJumpPet.Instance.ParaChuteTime = 10f;
		}
		if (Type == InfiniteJumpBonusType.SHIELD)
		{
			// The visual is spawned only when the timer is below zero, meaning it is not already
			// running; collecting again only resets the duration to 10 seconds.
			if (InfiniteJumpPet.Instance.ShieldTime < 0f)
			{
				InfiniteJumpPet.Instance.SpawnShield();
			}
			InfiniteJumpPet.Instance.ShieldTime = 10f;
		}
		if (Type == InfiniteJumpBonusType.AIMANT)
		{
			Pelnerix.OMG.Audio.AudioManager.Play("event:/GAME/Jumper/GAM_Jumper_BonusMagnet");
			if (InfiniteJumpPet.Instance.MagnetTime < 0f)
			{
				InfiniteJumpPet.Instance.SpawnMagnet();
			}
			InfiniteJumpPet.Instance.MagnetTime = 20f;
		}
		if (Type == InfiniteJumpBonusType.ROCKET)
		{
			Pelnerix.OMG.Audio.AudioManager.Play("event:/GAME/Jumper/GAM_Jumper_BonusBoost");
			if (InfiniteJumpPet.Instance.RocketTime < 0f)
			{
				InfiniteJumpPet.Instance.SpawnHyperLight();
			}
			InfiniteJumpPet.Instance.RocketTime = 3f;
		}
		GameObject.Destroy(this.gameObject);
	}

}
