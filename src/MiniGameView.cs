/*
 * Pairs a MiniGame asset with its MiniGameSave and exposes its id, scene, logo and translated
 * name. It keeps the save's achievement ids filled from AchievementManager, avoiding two
 * achievements of the same difficulty, and activates or deactivates them as a group.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MiniGameView
{
	private MiniGame _miniGame;

	public bool Disabled {get; private set;}

	public MiniGameSave Save { get; set; }

	public MiniGameView(MiniGame miniGame)
	{
		_miniGame = miniGame;
		// Each view starts with a new save for the same id; the public setter lets loaded data
		// replace it.
		Save = new MiniGameSave(_miniGame.Id);
	}

	public string SceneName
	{
		get { return _miniGame.SceneName; }
	}

	public string GetTranslatedName()
	{
		TranslationBase transBase = TranslationBase.Instance;
		if (transBase != null)
		{
			// The translation key is "mini_game_" plus the id; without TranslationBase the scene
			// name is returned.
			return transBase.GetTranslationFor("mini_game_" + Id);
		}

		return SceneName;
	}

	public int Id
	{
		get { return _miniGame.Id; }
	}

    public Sprite LogoTexture
    {
        get { return _miniGame.Logo; }
	}
	
	public void InitAchievements()
	{
		Debug.Log("Init achievements for game " + Id);
		for (int i = 0; i < PetSettingsHandler.Instance.PetSettings.MaxAchievementsByGame; i++)
		{
			PickAndSetNewAchievement();
		}
	}

	public int PickAndSetNewAchievement(int oldAchievement = -1)
	{
		// Removes the old id, then draws up to 1024 random candidates until one has data, shares
		// no difficulty with the kept ids and differs from the old id; if the draws run out, an
		// error is logged and the last candidate is still added.
		if (oldAchievement != -1)
		{
			Save.CurrentAchievements.Remove(oldAchievement);
		}

		AchievementData newAchievement;

		int count = 1*1024;
		do
		{
			int achievementId = AchievementManager.Instance.PickRandomAchievementForMiniGame(Id);
			newAchievement = AchievementManager.Instance.GetAchievementData(achievementId);
			count--;
		}
		while (count>0 && (newAchievement == null || HasAchievementMatchingEventAndReward(newAchievement) || newAchievement.Id == oldAchievement));
		if(count==0)
		{
			Debug.LogError("No matching achievement found to replace achievement id = "+oldAchievement+" bad game setting");
		}
		Save.CurrentAchievements.Add(newAchievement.Id);

		return newAchievement.Id;
	}

	private bool HasAchievementMatchingEventAndReward(AchievementData source)
    {
		// Only difficulty is compared; ids with no data are skipped.
		AchievementEvent achievementEvent = source.Event;
		AchievementDifficulty achievementDifficulty = source.AchievementDifficulty;

		foreach (int id in Save.CurrentAchievements)
		{
			AchievementData data = AchievementManager.Instance.GetAchievementData(id);
			if(data == null)
			{
				continue;
			}

			if (data.AchievementDifficulty == achievementDifficulty)
			{
				return true;
			}
		}
		return false;
    }

	public void ActivateAchievements()
	{
		// Adds one achievement when there are fewer than 3, then trims any beyond 3.
		if (Save.CurrentAchievements.Count < 3)
		{
			this.PickAndSetNewAchievement();
		}
		while (Save.CurrentAchievements.Count > 3){
			Debug.Log("WTF Achievement");
			Save.CurrentAchievements.RemoveAt(3);
		}

		bool containsNullAchievement = false;

		foreach(int id in Save.CurrentAchievements)
		{
			if(AchievementManager.Instance.GetAchievementData(id) == null)
			{
				containsNullAchievement = true;
				break;
			}
		}
		// If a single id has no data, the whole list is discarded and a fresh set is picked before
		// activation.
		if (containsNullAchievement)
		{
			Save.CurrentAchievements.Clear();
			InitAchievements();
		}

		Save.CurrentAchievements.ForEach(i => AchievementManager.Instance.ActivateAchievement(i));
    }
	
	public void DisactivateAchievements()
	{
		Save.CurrentAchievements.ForEach(i => AchievementManager.Instance.DisactivateAchievement(i));
	}
}
