/*
 * Tracks achievement progress for a Unity game as a single persistent instance. Definitions from a
 * ScriptableObject list are registered into lookup tables, each paired with a mutable Achievement,
 * and only ids in the active list react to gameplay events. Callers push progress with
 * UpdateAchievementValue (increment) or SetAchievementValue (absolute). When an achievement
 * becomes complete, the completion event saves the account if anything changed, queues an
 * on-screen banner and sends world achievements to analytics. A shared dirty flag limits saves to
 * real changes, and saved state loaded through SetAchievementList is kept only for ids that
 * Initialize has already registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class AchievementManager : MonoBehaviour
{
    [SerializeField] public AchievementsList AchievementsList;
    [SerializeField] public AchievementView AchievementView;

    /// <summary>
    /// Static definitions keyed by achievement Id; _achievements holds the runtime state for the
    /// same keys, and both are filled together in AddAchievementData.
    /// </summary>
    Dictionary<int, AchievementData> _achievementsData = new Dictionary<int, AchievementData>();
    /// <summary>
    /// Mini-game definitions grouped by the mini-game index derived from their Id, used for random
    /// picks.
    /// </summary>
    Dictionary<int, List<AchievementData>> _achievementsDataByMiniGame = new Dictionary<int, List<AchievementData>>();
    Dictionary<int, Achievement> _achievements = new Dictionary<int, Achievement>();
    /// <summary>
    /// Ids that receive progress events; an achievement that is registered but not listed here
    /// keeps its value.
    /// </summary>
    List<int> _activeAchievements = new List<int>();

    /// <summary>
    /// Snapshot of values taken by BuildAchievementValuesHistory, kept until ClearHistory.
    /// </summary>
    Dictionary<int, int> _achievementValuesHistory = new Dictionary<int, int>();
    /// <summary>
    /// Queue of completed ids waiting for a banner; index 0 is the one currently shown.
    /// </summary>
    List<int> _finishedAchievementToDisplay = new List<int>();
    bool _dirty;
    /// <summary>
    /// Seconds left until the next periodic save attempt.
    /// </summary>
    float _saveDuration;

    event Action<int> OnAchievementComplete = a => {};

    public static AchievementManager Instance;

    void Awake()
    {
        // Only the first instance survives; a later copy destroys itself before touching shared
        // state.
        if(AchievementManager.Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        AchievementView.gameObject.SetActive(false);
        AchievementManager.Instance = this;
        DontDestroyOnLoad(gameObject);
        Initialize();
    }

    public void Initialize()
    {
        // AddAchievementData skips known ids, so calling Initialize again does not duplicate
        // entries.
        foreach(AchievementData a in AchievementsList.AchievementDatas)
            AddAchievementData(a);

        MiniGameLibrary.Instance.InitAchievements();
        
        // Only world achievements start active; others must be activated explicitly.
        _activeAchievements.Clear();
        GetAchievementDatasByType(AchievementType.WORLD).ForEach((a)=>ActivateAchievement(a.Id));
            
        Debug.Log("Achievements library init");
        
        // Resetting to null before subscribing keeps repeated Initialize calls from stacking
        // handlers. Handlers run in the order added: save, banner, analytics.
        OnAchievementComplete = null;
        OnAchievementComplete += a=>UpdateSave();
        OnAchievementComplete += DisplayFeedback;
        OnAchievementComplete+=SendWorldAchievementEvent;

        _saveDuration = 20;
    }

    void Update()
    {
        // Counts down 20 seconds of frame time; UpdateSave writes only if something changed since
        // the last save.
        _saveDuration -= Time.deltaTime;
        if(_saveDuration <= 0)
        {
            _saveDuration = 20;
            UpdateSave();
        }
    }

#region View

    void DisplayFeedback(int achievementId)
    {
        _finishedAchievementToDisplay.Add(achievementId);
        
        // A banner is already playing, so this id just waits; the running banner's completion
        // callback picks it up.
        if(_finishedAchievementToDisplay.Count > 1)
            return;
        
        PlayAchievementFeedback(achievementId);
    }

    void PlayAchievementFeedback(int achievementId)
    {
        AchievementView.gameObject.SetActive(true);
        AchievementView.Init( achievementId);
        AchievementDifficulty achievementDifficulty = GetAchievementData( achievementId ).AchievementDifficulty;
        // The trigger name carries the difficulty as a number, e.g. a difficulty whose value is 2
        // fires "open2".
        AchievementView.GetComponent<Animator>().SetTrigger("open" + (int)achievementDifficulty);
        
        Sequence s = DOTween.Sequence();
        // Slides the view to y -125 in 0.2 s, holds 2.5 s, then slides back in 0.2 s, about 2.9 s
        // per banner.
        s.Append(AchievementView.transform.DOLocalMoveY(-125, 0.2f));
        s.Append(AchievementView.transform.DOLocalMoveY(0, 0.2f).SetDelay(2.5f));
        s.Play().OnComplete(() =>
        {
            AchievementView.GetComponent<Animator>().SetTrigger("close" );
            // Removing this id leaves the next queued one at index 0; the view is hidden only when
            // the queue is empty.
            _finishedAchievementToDisplay.Remove(achievementId);
            
            if(_finishedAchievementToDisplay.Count > 0)
                PlayAchievementFeedback(_finishedAchievementToDisplay[0]);
            else
                AchievementView.gameObject.SetActive(false);
        });
    }
    
#endregion

    void OnDestroy()
    {
        OnAchievementComplete = null;
    }

    void UpdateSave()
    {
        // Skips the account write when no achievement changed since the last save.
        if(!_dirty)
            return;

        SaveManager.Instance.SaveAccount();
        _dirty = false;
    }

#region ACHIEVEMENT

    public List<Achievement> GetAchievementList()
    {
        return _achievements.Values.ToList();        
    }

    public void SetAchievementList(Dictionary<int, Achievement> achievements)
    {
        foreach(KeyValuePair<int, Achievement> kvp in achievements)
        {
            Achievement achievement = kvp.Value;
            // Achievement is a reference type, so this rewrites the incoming object itself: a
            // mini-game achievement loaded with -1 comes back as 0.
            if(_achievements.ContainsKey(kvp.Key) 
            && GetAchievementData(kvp.Key).AchievementType == AchievementType.MINI_GAME)
            {
                if(achievement.Value == -1)
                {
                    achievement.Value = 0;
                }
            }
        }
        
        foreach(KeyValuePair<int, Achievement> kvp in achievements)
        {
            // Ids that are not registered are ignored, so this must run after the definitions are
            // added.
            if(_achievements.ContainsKey(kvp.Key))
                _achievements[kvp.Key] = kvp.Value;
        }
    }
    
    public void ResetAchievement(int achievementId)
    {
        if(!_achievements.ContainsKey(achievementId))
        {
            Debug.LogError("Can't reset unkown achievement id = " + achievementId);
            return;
        }

        _achievements[achievementId].Value = 0;
        _dirty = true;
    }

    public void SetAchievementValue(AchievementEvent achievementEvent, int value)
    {
         // Completed and collected achievements are skipped, and so is an unchanged value, so the
         // dirty flag and completion event fire only on a real change. For example, setting 5 on
         // an achievement already at 5 does nothing.
         _activeAchievements.ForEach((i) =>
         {
             Achievement achievement = _achievements[i];

             if(achievement.IsComplete() || achievement.IsCollected() || achievementEvent != achievement.AchievementEvent || achievement.Value == value)
                 return;

             achievement.Value = value;
             _dirty = true;

             // Checked after the write, so the completion event fires once, on the call that makes
             // the achievement complete.
             if(achievement.IsComplete())
                 OnAchievementComplete(achievement.Id);
         });
    }

    public void CollectAchievement( int achievementId )
    {
        if(!_achievements.ContainsKey(achievementId))
        {
            Debug.LogError("Trying to collect unkown achievement reward =" + achievementId);
            return;
        }

        Achievement achievement = GetAchievement(achievementId);
        // Stores -1 and saves at once instead of waiting for the timer.
        achievement.Value = -1;
        _dirty = true;
        UpdateSave();
    }

    public void UpdateAchievementValue(AchievementEvent achievementEvent, int value = 1)
    {
         _activeAchievements.ForEach((i) =>
         {
             Achievement achievement = _achievements[i];

             if(achievement.IsComplete() || achievement.IsCollected() || achievementEvent != achievement.AchievementEvent)
                 return;

             // Mask achievements receive the value cast to byte, so only 0 to 255 carry over;
             // other achievements add it to Value.
             if(achievement.IsMask)
                achievement.AddToMaskValue((byte)value);
             else
                achievement.Value += value;

             _dirty = true;

             if(achievement.IsComplete())
                 OnAchievementComplete(achievement.Id);
        });
    }

    public AchievementData GetAchievementData(int achievementId)
    {
        if(!_achievementsData.ContainsKey(achievementId))
        {
            Debug.LogError("Trying to get unkown achievement =" + achievementId);
            return null;
        }
        return _achievementsData[achievementId];
    }

    public Achievement GetAchievement(int achievementId)
    {
        if(!_achievements.ContainsKey(achievementId))
        {
            Debug.LogError("Trying to get unkown achievement =" + achievementId);
            return null;
        }
        return _achievements[achievementId];
    }

    public List<AchievementData> GetCompletedWorldAchievement()
    {
        // Keeps only world achievements whose current value equals MaxValue exactly, so one whose
        // value was set to -1 by CollectAchievement is left out.
        return GetAchievementDatasByType(AchievementType.WORLD).Where(a=>a.MaxValue == GetAchievement(a.Id).Value).ToList();
    }
#endregion

#region ACTIVE ACHIEVEMENT
    public Achievement GetActiveAchievement(int achievementId)
    {
        // Checks the active list, so a registered but inactive id logs an error and returns null.
        if(!_activeAchievements.Contains(achievementId))
        {
            Debug.LogError("Trying to get unkown active achievement =" + achievementId);
            return null;
        }
        return _achievements[achievementId];
    }

    public bool Contains(int achievementId)
    {
        return _achievementsData.ContainsKey(achievementId);
    }
    
    public void AddAchievementData(AchievementData achievementData)
    {    
        if(_achievementsData.ContainsKey(achievementData.Id))
            return;

        if(achievementData.AchievementType == AchievementType.MINI_GAME)
        {
            // Integer division maps the hundreds block to a zero-based mini-game index, e.g. Id
            // 205 gives 205 / 100 - 1 = 1.
            int miniGameId = (achievementData.Id / 100) -1;
            if(!_achievementsDataByMiniGame.ContainsKey(miniGameId))
            {
                _achievementsDataByMiniGame.Add(miniGameId, new List<AchievementData>());
            }
            _achievementsDataByMiniGame[miniGameId].Add(achievementData);
        }

        _achievementsData.Add(achievementData.Id, achievementData);
        _achievements.Add(achievementData.Id, new Achievement(achievementData));
    }

    public List<AchievementData> GetAchievementDatasByType(AchievementType achievementType)
    {
        return _achievementsData.Values.Where(p => p.AchievementType == achievementType).ToList();
    }

    public int GetSavedAchievementValue(int achievementId)
    {
        if(_achievementValuesHistory.ContainsKey(achievementId))
            return _achievementValuesHistory[achievementId];

        Debug.LogError("Trying to get unkown achievement save miniGameId=" + achievementId);
        // Missing ids log an error and read as 0.
        return 0;
    }

    public void BuildAchievementValuesHistory(List<int> concernedAchievements)
    {
        // Only active ids that appear in concernedAchievements are recorded, and an id already in
        // the history keeps its first snapshot until ClearHistory.
        _activeAchievements.ToList().FindAll(concernedAchievements.Contains).ForEach((i) =>
        {
            Achievement achievement = _achievements[i];
            if(_achievementValuesHistory.ContainsKey(achievement.Id))
                return;
            
            _achievementValuesHistory.Add(achievement.Id, achievement.Value);
        });
    }

    public void ClearHistory()
    {
        _achievementValuesHistory.Clear();
    }

    public void ActivateAchievement(int achievementId)
    {
        if(!_achievementsData.ContainsKey(achievementId))
        {
            Debug.LogError("Trying to set activate to unkown achievement miniGameId=" + achievementId);
            return;
        }
        // Activation is refused for unknown ids and for ids already active, so the list holds no
        // duplicates.
        if(_activeAchievements.Contains(achievementId))
        {
            Debug.LogError("Trying to to activate already activated achievement miniGameId=" + achievementId);
            return;
        }

        _activeAchievements.Add(achievementId);
    }

    public bool HasActiveAchievements()
    {
        return _activeAchievements.IsNotEmpty();
    }

    public void DisactivateAchievement(int achievementId)
    {
        if(!_achievementsData.ContainsKey(achievementId))
        {
            Debug.LogError("Trying to disactivate to unkown achievement miniGameId=" + achievementId);
            return;
        }

        AchievementData achievementData = _achievementsData[achievementId];

        if(!_activeAchievements.Contains(achievementData.Id))
        {
            Debug.LogError("Trying to to disactivate already disactivated achievement miniGameId=" + achievementId);
            return;
        }

        _activeAchievements.Remove(achievementData.Id);
    }
#endregion

#region UTILS

    public int GetAchievementIndex(Achievement achievement)
    {
        // RewardValue is truncated to int: 100 maps to 0, 50 to 1, and every other value to 2.
        switch((int)achievement.RewardValue)
        {
            case 100:
                return 0;
            case 50:
                return 1;
            default:
                return 2;
        }
    }

    public int PickRandomAchievementForMiniGame(int miniGameId)
    {
        // The mini game must have at least one registered definition, or the dictionary indexer
        // throws; Range with int bounds returns 0 to Count - 1.
        List<AchievementData> achievementDatas = _achievementsDataByMiniGame[miniGameId];
        return achievementDatas[UnityEngine.Random.Range(0,achievementDatas.Count)].Id;
    }
#endregion

    void SendWorldAchievementEvent(int achievementId)
    {
        AchievementData data = GetAchievementData(achievementId);
        if(data == null)
        {
            Debug.LogError("Unkown achievement id = " + achievementId);
            return;
        }

        // Only world achievements are reported.
        if(data.AchievementType != AchievementType.WORLD)
            return;

        AchievementRewardType rewardType = data.RewardType;

        // The reward value goes only into the field matching the reward type, e.g. GEMS with
        // RewardValue 50 sends GemsQuantity 50 and 0 for the others.
        DataAnalyzeManager.Instance.Send(new AccountAchievement()
        {
            AchievementId = achievementId,
            ArticleId = rewardType == AchievementRewardType.ITEM ? data.RewardValue : 0,
            GemsQuantity = rewardType == AchievementRewardType.GEMS ? data.RewardValue : 0,
            KamasQuantity = rewardType == AchievementRewardType.KAMA ? data.RewardValue : 0,
            TokenQuantity = rewardType == AchievementRewardType.TOKEN ? data.RewardValue : 0
        } );
    }

    public void Clear()
    {
        // Each reset sets the value to 0 and marks the state dirty; the write happens on the next
        // timer tick or completion.
        GetAchievementList().ForEach(a=>ResetAchievement(a.Id));
    }
}

[Serializable]
public class AchievementsList : ScriptableObject
{
    [JsonData]
    public List<AchievementData> AchievementDatas = new List<AchievementData>();
}
