using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton kept across scenes (the GameHandler prefab loaded at start). It holds the current
/// pet and tells its listeners, steps the pet's life as time passes, holds the mini-game context
/// between the scenes of a game, and the prefabs and sprites screens ask for.
/// </summary>
public class GameHandler : MonoBehaviour
{
    public static GameHandler Instance;

    // Current pet ------------------------------------

    public PetDataController PetDataController { get; private set; }

    /// <summary>
    /// Set when the current pet has just been created.
    /// </summary>
    public bool NewPet;

    /// <summary>
    /// Set when the current pet has just been loaded from its save: once the main scene's pet is
    /// there, it lives the time passed since.
    /// </summary>
    public bool ReplayPet;

    private readonly List<PetDataListener> _petDataListeners = new List<PetDataListener>();

    private float _lifeTickTime;

    // Scene context ----------------------------------

    public FriendVisitInfo FriendVisit;

    /// <summary>
    /// -1 while no mini-game is selected.
    /// </summary>
    public int CurrentMiniGameId = -1;

    public int MiniGameLevel;

    /// <summary>
    /// Null for a solo game.
    /// </summary>
    public MiniGameVersusInfo MiniGameVersusInfo;

    public CommonMiniGameHandler CurrentMiniGameHandler;

    /// <summary>
    /// Run once the main scene is back (OnMiniGameContext(false)), then cleared.
    /// </summary>
    public IEnumerator ActionAtStart;

    public bool ApplicationClosing { get; private set; }

    // Prefabs and sprites ----------------------------

    [Header("Prefabs")]
    public GameObject GenericLoadingCanvas;
    public GameObject WebViewPrefab;
    public ShopDialog ShopPrefab;
    public UiItemTooltip TooltipPrefab;
    public GiftListDialog GiftListPrefab;
    public GameObject NewsPrefab;
    public GameObject FriendsPrefab;
    public GameObject VersusPrefab;

    [Header("Sprites")]
    public Sprite EvoNoneSprite;
    public Sprite MedalWin;
    public Sprite MedalLose;

    public Sprite FaceTofuPrefab;
    public Sprite FaceChachaPrefab;
    public Sprite FaceBoonPrefab;

    public Sprite IconTofuBaby;
    public Sprite IconTofuNormal;
    public Sprite IconTofuCharming;
    public Sprite IconTofuBrakmar;
    public Sprite IconTofuDirty;
    public Sprite IconTofuFat;
    public Sprite IconTofuBonta;

    public Sprite IconCatBaby;
    public Sprite IconCatNormal;
    public Sprite IconCatCharming;
    public Sprite IconCatBrakmar;
    public Sprite IconCatDirty;
    public Sprite IconCatFat;
    public Sprite IconCatBonta;

    public Sprite IconBoonBaby;
    public Sprite IconBoonNormal;
    public Sprite IconBoonCharming;
    public Sprite IconBoonBrakmar;
    public Sprite IconBoonDirty;
    public Sprite IconBoonFat;
    public Sprite IconBoonBonta;

    public Sprite IconDragonBaby;
    public Sprite IconDragonNormal;
    public Sprite IconDragonCharming;
    public Sprite IconDragonBrakmar;
    public Sprite IconDragonDirty;
    public Sprite IconDragonFat;
    public Sprite IconDragonBonta;

    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        // The back button and the worker-thread callbacks live as long as this object.
        if (GlobalInputManager.Instance == null)
        {
            gameObject.AddComponent<GlobalInputManager>();
        }
        _ = MainThread.Instance;
    }

    private void Update()
    {
        if (PetDataController == null || PetDataController.PetData == null)
        {
            return;
        }

        // The life moves in whole ticks of GLOBAL_TICK_DURATION seconds.
        float tick = PetSettingsHandler.Instance.PetSettings.GLOBAL_TICK_DURATION;
        _lifeTickTime += Time.deltaTime;
        while (_lifeTickTime >= tick)
        {
            _lifeTickTime -= tick;
            StepPetLife(tick);
        }
    }

    /// <summary>
    /// To the background with a pet: it is saved with the account (the replay on return starts from
    /// then) and the notifications are computed; back: they are cancelled.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            NotificationManager.CancelNotifications();
        }
        else if (PetDataController != null && PetDataController.PetData != null)
        {
            SaveManager.Instance.SaveAccount();
            SaveManager.Instance.SavePet();
            NotificationManager.CalculateAndPushNotifications();
        }
    }

    private void OnApplicationQuit()
    {
        ApplicationClosing = true;
    }

    /// <summary>
    /// One tick of the current pet's life: gauges drain (energy comes back while asleep), empty
    /// gauges cost health, the evolution gauge grows, weight goes down, droppings dirty the pet,
    /// and it may defecate or fall ill. A dead or frozen pet does not change.
    /// </summary>
    private void StepPetLife(float deltaTime)
    {
        PetDataController pet = PetDataController;
        PetSettings settings = PetSettingsHandler.Instance.PetSettings;
        if (pet.Health <= 0 || pet.IsFrozen())
        {
            return;
        }

        pet.UpdateHappiness(deltaTime);
        pet.UpdateHungriness(deltaTime);
        pet.UpdateEnergy(deltaTime);
        pet.UpdateHealth(deltaTime);
        pet.UpdateEvolution(deltaTime);

        float oldWeight = pet.Weight;
        if (oldWeight > 0)
        {
            pet.Weight = oldWeight - deltaTime / settings.WEIGHT_AVERAGE_DURATION;
            pet.WeightTendency += oldWeight - pet.Weight;
        }

        float dirtiness = pet.GetTickDirtiness();
        if (dirtiness > 0)
        {
            pet.Dirtiness += dirtiness;
            pet.DirtinessTendency += dirtiness;
        }

        // At the dropping limit DoDefecate has the main scene's pet check for illness instead,
        // so the step leaves that case out while no such pet is there.
        if ((pet.PooCount < settings.POO_MAX_VALUE || Pet.Instance != null) && pet.IsDefecating())
        {
            pet.DoDefecate();
        }

        if (!pet.IsSick() && pet.IsFallingIllByTime())
        {
            pet.AddState(3);
        }
    }

    // Current pet ------------------------------------

    /// <summary>
    /// Makes data the current pet and plugs every listener into it.
    /// </summary>
    public void SetPetData(PetData data)
    {
        PetDataController = new PetDataController { PetData = data };
        _lifeTickTime = 0f;

        // Listeners usually unregister while being plugged.
        foreach (PetDataListener listener in _petDataListeners.ToArray())
        {
            listener.PlugToData(PetDataController);
        }
    }

    /// <summary>
    /// With a current pet the listener is plugged at once.
    /// </summary>
    public void AddPetDataListener(PetDataListener listener)
    {
        if (!_petDataListeners.Contains(listener))
        {
            _petDataListeners.Add(listener);
        }

        if (PetDataController != null && PetDataController.PetData != null)
        {
            listener.PlugToData(PetDataController);
        }
    }

    public void RemovePetDataListener(PetDataListener listener)
    {
        _petDataListeners.Remove(listener);
    }

    public void ApplyPetDeath()
    {
        PetDataController.Health = 0;
    }

    // Mini-games -------------------------------------

    /// <summary>
    /// Keeps the game and level for the mini-game scene, activates the game's achievements (the end
    /// dialog deactivates them) and keeps their values from before the round, then loads it.
    /// </summary>
    public void SelectMiniGame(int gameId, int level)
    {
        CurrentMiniGameId = gameId;
        MiniGameLevel = level;
        MiniGameLibrary.Instance.GetMiniGameView(gameId).ActivateAchievements();
        AchievementManager.Instance.BuildAchievementValuesHistory(MiniGameLibrary.Instance.GetMiniGameView(gameId).Save.CurrentAchievements);
        SceneHandler.Load(MiniGameLibrary.Instance.GetMiniGameView(gameId).SceneName);
    }

    /// <summary>
    /// True when a mini-game (or its menu) opens, false when the main scene is back: the
    /// mini-game handler is then forgotten and ActionAtStart runs.
    /// </summary>
    public void OnMiniGameContext(bool miniGame)
    {
        if (miniGame)
        {
            return;
        }

        CurrentMiniGameHandler = null;
        // A pet just made by egg creation or the tutorial is saved once the main scene has it.
        if (NewPet)
        {
            NewPet = false;
            SaveManager.Instance.SavePet();
        }

        if (ActionAtStart != null)
        {
            IEnumerator action = ActionAtStart;
            ActionAtStart = null;
            StartCoroutine(action);
        }
    }
}
