/*
 * Serializable progress for one game: a fixed id, a clamped level, best score, two unlock times
 * and current achievement ids.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

[Serializable]
public class MiniGameSave
{
	[SerializeField]
	private int _id;

	public int Id
	{
		get { return _id; }
	}

	[SerializeField]
	private int _level;

	public int Level
	{
		get { return _level; }
		// Clamps to 0..MaxMiniGameLevels-1, so PetSettingsHandler.Instance must exist; with 10
		// levels, 12 becomes 9.
		set { _level = Mathf.Clamp(value, 0, PetSettingsHandler.Instance.PetSettings.MaxMiniGameLevels-1); }
	}

	public MiniGameSave(int id)
	{
		_id = id;
	}

    public bool CanDoLevel5()
    {
        // True once the current time is past Level5Date; the dates default to construction time,
        // so both checks pass right after a save is created.
        return (DateTime.Now - Level5Date).TotalSeconds > 0;
    }
    
    public bool CanDoLevel10()
    {
        return (DateTime.Now - Level10Date).TotalSeconds > 0;
    }

	public long BestScore;

    public DateTime Level5Date = DateTime.Now;
    public DateTime Level10Date = DateTime.Now;
	
	public List<int> CurrentAchievements = new List<int>();
}
