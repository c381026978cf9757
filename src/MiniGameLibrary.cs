/*
 * A singleton kept across scene loads that builds a MiniGameView for each MiniGame in the assigned
 * list, keyed by id. It answers lookups, exports saves and picks random games. Awake initializes
 * at once, so MiniGameList must be assigned before the object wakes.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;

public class MiniGameLibrary : MonoBehaviour
{
    private readonly Dictionary<int, MiniGameView> _miniGameViews = new Dictionary<int, MiniGameView>();

	public MiniGameList MiniGameList;

	public static MiniGameLibrary Instance;
	public AchievementView AchievementPrefab;
    public Sprite[] Textures;
	private void Awake() {
		if(Instance != null) {
			Destroy(this.gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(this.gameObject);
		Initialize();
	}

    public void Initialize()
    {
		_miniGameViews.Clear();
		// Duplicate ids in the list make Dictionary.Add throw.
		foreach (MiniGame miniGame in MiniGameList.MiniGameInfosList)
		{
			_miniGameViews.Add(miniGame.Id, new MiniGameView(miniGame));
		}
		Debug.Log("MiniGame library init");
	}

	public void InitAchievements()
	{
		foreach (MiniGameView MiniGameView in _miniGameViews.Values)
		{
			MiniGameView.InitAchievements();
		}
	}

    public MiniGameView GetMiniGameView(int gameId)
    {
		// An unknown id returns null instead of throwing.
		if (!_miniGameViews.ContainsKey(gameId))
        {
			return null;
		}
		return _miniGameViews[gameId];
	}


    public List<MiniGameSave> GetMiniGameSaves()
    {
        // A new list holding each view's current Save object.
        return _miniGameViews.Values.ToList().ConvertAll(new Converter<MiniGameView, MiniGameSave>(input => input.Save));
    }

    public int GetMiniGameCount()
    {
        return _miniGameViews.Count;
    }

    public void ForEachMiniGame(Action<MiniGameView> action)
    {
        _miniGameViews.Values.ToList().ForEach(action);
    }
	
	public int GetRandomMiniGameId()
	{
		// The drawn number is used directly as a key, so this expects ids to run from 0 to
		// count-1; it redraws up to 1024 times while the game is disabled, then returns the last
		// draw.
		int id = UnityEngine.Random.Range(0,_miniGameViews.Count);
		int count = 0;
		while(_miniGameViews[id].Disabled && count<1024)
		{
			id = UnityEngine.Random.Range(0,_miniGameViews.Count);
			count++;
        }
        return _miniGameViews[id].Id;
    }
}
