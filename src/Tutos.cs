/*
 * Persistent singleton that owns the tutorial dialogue table and shows its entries. Each entry
 * pairs a portrait sprite with a translation key and is picked by index. Spawn shows an entry at
 * once or, while DisplayTutoLocks is positive, queues one deferred spawn that Update runs after
 * the locks drop. Hooks on the pet's energy, happiness and state events start one-time tutorials,
 * each recorded through User. Their steps chain through onClose callbacks and end by unlocking the
 * death tutorial.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Action = System.Action;
using Object = UnityEngine.Object;

public class Tutos : MonoBehaviour, PetDataListener
{
    /// <summary>
    /// Immutable pair of a portrait sprite and the translation key of the text it speaks.
    /// </summary>
    public class Definition
    {
        public readonly Sprite Otomai;
        public readonly string Speech;

        public Definition(Sprite otomai, string speech)
        {
            Otomai = otomai;
            Speech = speech;
        }
    }

    /// <summary>
    /// Tutorial ids under the names the mini-game menu uses.
    /// </summary>
    public static class Tutorial
    {
        public const int MinigameMenuT1 = MiniGamesTutorialId;
        public const int MiniGameT3 = DeathTutorialId;
    }

    /// <summary>
    /// Set by the first instance to wake; any later copy destroys itself.
    /// </summary>
    public static Tutos Instance;
    /// <summary>
    /// Global counter: while it is above zero, Spawn defers instead of showing, and AllowTuto
    /// lowers it by one after a delay.
    /// </summary>
    public static int DisplayTutoLocks = 0;

    public UiTutoController TutoPrefab;

    public Sprite OtoCongrat;
    public Sprite OtoGreat;
    public Sprite OtoHello;
    public Sprite OtoIdle;
    public Sprite OtoLaugh;
    public Sprite OtoSilly;
    public Sprite OtoThink;
    public Sprite OtoWarning;

    /// <summary>
    /// Tutorial ids passed to User to record completion; they are separate from the _tutos indices
    /// that Spawn takes.
    /// </summary>
    public const int MainTutorialId = 0;

    public const int HappinessEmptyTutorialId = 1;
    public const int EnergyEmptyTutorialId = 2;
    public const int DeathTutorialId = 3;
    public const int IllnessTutorialId = 4;
    public const int IdentityTutorialId = 5;
    public const int TooltipsTutorialId = 6;
    public const int MiniGamesTutorialId = 7;
    public const int TokenTutorialId = 8;
    public const int EvolutionTutorialId = 9;
    public const int DesiresTutorialId = 10;
    public const int ToGardenTutorialID = 11;
    public const int BeautyContestId = 12;

    /// <summary>
    /// Indexed by Spawn's step argument, 0 through 66. It is filled in Init, so each entry captures
    /// the sprite fields as they are when Awake runs.
    /// </summary>
    Definition[] _tutos;

    void Awake()
    {
        if (Instance != null)
        {
            // Returns before Init and listener registration, so only the kept instance listens to
            // pet data.
            DestroyImmediate(gameObject, true);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);

        Init();
        // Requires GameHandler.Instance to be set before this Awake runs.
        GameHandler.Instance.AddPetDataListener(this);
    }

    void Init()
    {
        _tutos = new[]
        {
            new Definition(OtoHello, "TUTO_001"),//this (0)
            new Definition(OtoIdle, "TUTO_002"),//this (1)
            new Definition(OtoIdle, "TUTO_003"),//this (2)
            new Definition(OtoThink, "TUTO_004"),//this (3)
            new Definition(OtoCongrat, "TUTO_005"),//this (4)
            new Definition(OtoGreat, "TUTO_006"),//this (5)
            new Definition(OtoIdle, "TUTO_007"),//this (6)
            new Definition(OtoIdle, "TUTO_008"),//this (7)
            new Definition(OtoCongrat, "TUTO_009"),//this (8)
            new Definition(OtoThink, "TUTO_010"),//this (9)
            new Definition(OtoIdle, "TUTO_011"),//this (10)
            new Definition(OtoIdle, "TUTO_012"),//this (11)
            new Definition(OtoIdle, "TUTO_013"),//this (12)
            new Definition(OtoIdle, "TUTO_014"),//this (13)
            new Definition(OtoIdle, "TUTO_015"),//this (14)
            new Definition(OtoIdle, "TUTO_016"),//this (15)
            new Definition(OtoIdle, "TUTO_017"),//this (16)
            new Definition(OtoIdle, "TUTO_018"),//this (17)
            new Definition(OtoIdle, "TUTO_019"),//this (18)
            new Definition(OtoIdle, "TUTO_020"),//this (19)
            new Definition(OtoWarning, "TUTO_021"),//this (20)
            new Definition(OtoIdle, "TUTO_022"),//this (21)
            new Definition(OtoIdle, "TUTO_023"),//this (22)
            new Definition(OtoIdle, "TUTO_024"),//this (23)
            new Definition(OtoIdle, "TUTO_025"),//this (24)
            new Definition(OtoGreat, "TUTO_026"),//this (25)
            new Definition(OtoLaugh, "TUTO_027"),//this (26)
            new Definition(OtoIdle, "TUTO_028"),//this (27)
            new Definition(OtoIdle, "TUTO_029"),//this (28)
            new Definition(OtoIdle, "TUTO_030"),//this (29)
            new Definition(OtoIdle, "TUTO_031"),//this (30)
            new Definition(OtoIdle, "TUTO_032"),//this (31)
            new Definition(OtoIdle, "TUTO_033"),//this (32)
            new Definition(OtoIdle, "TUTO_034"),//this (33)
            new Definition(OtoIdle, "TUTO_035"),//this (34)
            new Definition(OtoIdle, "TUTO_036"),//this (35)
            new Definition(OtoHello, "TUTO_037"),//this (36)
            new Definition(OtoHello, "TUTO_038"),//this (37)
            new Definition(OtoCongrat, "TUTO_039"),//this (38)
            new Definition(OtoGreat, "TUTO_040"),//this (39)
            new Definition(OtoCongrat, "TUTO_041"),//this (40)
            new Definition(OtoIdle, "TUTO_CONTEXT_00_0"),//this (41)
            new Definition(OtoIdle, "TUTO_CONTEXT_00_1"),//this (42)
            new Definition(OtoIdle, "TUTO_CONTEXT_00_2"),//this (43)
            new Definition(OtoIdle, "TUTO_001C"),//this (44)
            new Definition(OtoIdle, "TUTO_002C"),//this (45)
            new Definition(OtoIdle, "TUTO_003C"),//this (46)
            new Definition(OtoIdle, "TUTO_004C"),//this (47)
            new Definition(OtoIdle, "TUTO_CONTEXT_01_0"),//this (48)
            new Definition(OtoIdle, "TUTO_CONTEXT_01_1"),//this (49)
            new Definition(OtoIdle, "TUTO_CONTEXT_01_2"),//this (50)
            new Definition(OtoIdle, "TUTO_CONTEXT_02_0"),//this (51)
            new Definition(OtoIdle, "TUTO_CONTEXT_03_0"),//this (52)
            new Definition(OtoIdle, "TUTO_CONTEXT_03_1"),//this (53)
            new Definition(OtoIdle, "TUTO_CONTEXT_03_2"),//this (54)
            new Definition(OtoIdle, "TUTO_CONTEXT_03_3"),//this (55)
            new Definition(OtoIdle, "TUTO_CONTEXT_04_0"),//this (56)
            new Definition(OtoIdle, "TUTO_CONTEXT_04_1"),//this (57)
            new Definition(OtoIdle, "TUTO_CONTEXT_05_0"),//this (58)
            new Definition(OtoIdle, "TUTO_CONTEXT_05_1"),//this (59)
            new Definition(OtoIdle, "TUTO_CONTEXT_06_0"),//this (60)
            new Definition(OtoIdle, "TUTO_CONTEXT_06_1"),//this (61)
            new Definition(OtoHello, "TUTO_CONTEXT_07_0"),//this (62)
            new Definition(OtoCongrat, "TUTO_CONTEXT_07_1"),//this (63)
            new Definition(OtoCongrat, "TUTO_CONTEXT_07_2"),//this (64)
            new Definition(OtoWarning, "TUTO_CONTEXT_07_3"),//this (65)
            new Definition(OtoWarning, "TUTO_CONTEXT_07_4"),//this (66)
        };
    }

    public void AllowTuto(float delta)
    {
        StartCoroutine(AllowTutoCoroutine(delta));
    }

    /// <summary>
    /// The default of 3 seconds applies only when the coroutine is started without an argument;
    /// AllowTuto always passes its own delta.
    /// </summary>
    IEnumerator AllowTutoCoroutine(float delta = 3f)
    {
        yield return new WaitForSeconds(delta);

        // Once this brings the count to zero or below, the next Update runs any queued spawn.
        --DisplayTutoLocks;
    }

    /// <summary>
    /// Read by every spawn to show or hide the grey background; it stays set until changed again,
    /// so a later tutorial inherits it.
    /// </summary>
    bool m_greyBgEnable = false;

    public void SetGreyBGEnable(bool enable)
    {
        m_greyBgEnable = enable;
    }

    /// <summary>
    /// Only SpawnEmpty assigns this, so Spawn only ever destroys the empty overlay. A destroyed
    /// Unity object compares equal to null, which lets SpawnEmpty create a new one afterwards.
    /// </summary>
    UiTutoController m_curentTuto = null;
    public void Spawn(int step, Action onTextEnd = null, Action onClose = null, params string[] arg)
    {
        if (m_curentTuto != null)
        {
            Object.Destroy(m_curentTuto.gameObject);
        }

        // The index is checked before the lock test, so an out-of-range step throws even when the
        // spawn would be deferred.
        Definition def = _tutos[step];


        if (DisplayTutoLocks > 0)
        {
            // Only the first spawn requested while locked is kept; later requests in the same
            // locked period are dropped. The lambda captures the definition, the callbacks and the
            // arguments.
            if (NextTuto == null)
                NextTuto = () => { InternalSpawn(def, onTextEnd, onClose, arg); };
        }
        else
        {
            InternalSpawn(def, onTextEnd, onClose, arg);
        }
    }

    public void SpawnEmpty()
    {
        if (m_curentTuto != null)
        {
            return;
        }

        // At most one empty overlay exists at a time, and its grey background is nearly
        // transparent, alpha 0.01.
        m_curentTuto = Object.Instantiate(TutoPrefab);
        m_curentTuto.GreyBG.gameObject.SetActive(m_greyBgEnable);
        m_curentTuto.GreyBG.color = new Color(0,0,0, 0.01f);
        m_curentTuto.SetEmpty();
    }

    /// <summary>
    /// Single slot for the deferred spawn, filled by Spawn and cleared by Update after running it.
    /// </summary>
    System.Action NextTuto;

    void InternalSpawn(Definition def, Action onTextEnd = null, Action onClose = null, params string[] arg)
    {
        UiTutoController c = Instantiate(TutoPrefab);

        c.GreyBG.gameObject.SetActive(m_greyBgEnable);
        if (m_greyBgEnable)
            c.FreezeSkip(0.2f);

        c.SetOtomai(def.Otomai);
        // With params, arg is an empty array rather than null when no extra arguments are given,
        // so the first branch runs only when a caller passes null explicitly.
        string speech = arg == null
            ? TranslationBase.Instance.GetTranslationFor(def.Speech)
            : string.Format(TranslationBase.Instance.GetTranslationFor(def.Speech, arg));
        c.SetSpeech(speech, onTextEnd);
        c.OnClose(onClose);
    }


    /// <summary>
    /// Subscribes three handlers and then removes this object from GameHandler's listeners, so the
    /// data controller is hooked up once.
    /// </summary>
    public void PlugToData(PetDataController dataController)
    {
        dataController.OnEnergyUpdate += (v, f) =>
        {
            if (v.Health <= 0) return;

            // A negative f means the gauge was lowered, so only a drop to 0 triggers: Energy 0
            // with f -5 does, Energy 0 with f 2 does not. A pet with no health is skipped first.
            if (v.Energy <= 0 && f < 0)
                OnEnergyGaugeEmpty();
        };
        dataController.OnHappinessUpdate += (v, f) =>
        {
            if (v.Health <= 0) return;

            if (v.Happiness <= 0 && f < 0)
                OnHappinessGaugeEmpty();
        };
        dataController.OnStateAdded += (d, i) =>
        {
            // Any added state numbered 0 to 3 starts the sickness tutorial; other states are
            // ignored.
            switch (i)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                    OnSick();
                    break;
            }
        };
        GameHandler.Instance.RemovePetDataListener(this);
    }

    public void Update()
    {
        if (DisplayTutoLocks <= 0 && NextTuto != null)
        {
            NextTuto();
            // The queued action calls InternalSpawn directly, so it shows without checking the
            // locks again; the slot is cleared afterwards.
            NextTuto = null;
        }
    }

    public void OnHappinessGaugeEmpty()
    {
        //dlg_happiness_empty
        if (User.Instance.IsTutorialDone(HappinessEmptyTutorialId))
        {
            return;
        }
        // The chain starts only if the tutorial is not done and SetTutorial returns true. Step 44
        // gets the pet's name, and closing it shows step 45 through HappyEmpty2.
        if (User.Instance.SetTutorial(HappinessEmptyTutorialId))
        {
            m_greyBgEnable = true;
            Spawn(44, null, HappyEmpty2, GameHandler.Instance.PetDataController.Name);
        }
    }

    public void HappyEmpty2()
    {
        //dlg_happiness_empty
        Spawn(45, null, () => User.Instance.UnlockTuto(DeathTutorialId, 0f));
    }

    public void OnSick()
    {
        //dlg_sickness
        if (User.Instance.IsTutorialDone(IllnessTutorialId))
        {
            return;
        }
        if (User.Instance.SetTutorial(IllnessTutorialId))
        {
            m_greyBgEnable = true;
            // Sickness chain: 48 with the pet's name, 49 with the sickness name, then 50 with the
            // translated name of the treatment for the current sick state and the pet's name.
            Spawn(48, null, OnSick2, GameHandler.Instance.PetDataController.Name);
        }
    }

    public void OnSick2()
    {
        Spawn(49, null, OnSick3, SicknessStatus.Instance.GetSicknessName());
    }

    public void OnSick3()
    {
        //dlg_sickness
        Spawn(50, null, () => User.Instance.UnlockTuto(DeathTutorialId, 0f),
            TranslationBase.Instance.GetTranslationFor(
                ItemManager.Instance.GetTreatmentForDisease(GameHandler.Instance.PetDataController.GetSickStateId()).Name),
            GameHandler.Instance.PetDataController.Name);
    }

    public void OnEnergyGaugeEmpty()
    {
        //dlg_energy_empty
        if (User.Instance.IsTutorialDone(EnergyEmptyTutorialId))
        {
            return;
        }
        // Unlike the happiness and sickness chains, this one leaves m_greyBgEnable unchanged, so
        // it uses whatever value the last tutorial left. It shows step 46, then 47.
        if (User.Instance.SetTutorial(EnergyEmptyTutorialId))
        {
            Spawn(46, null, EnergyEmpty2, GameHandler.Instance.PetDataController.Name);
        }

    }

    public void EnergyEmpty2()
    {
        //dlg_energy_empty
        Spawn(47, null, () => User.Instance.UnlockTuto(DeathTutorialId, 0f));
    }

    public void OnPetDead()
    {
        //dlg_pet_died
    }

    /// <summary>
    /// The first element registered under a key wins. Because this object survives scene loads, a
    /// key keeps its first element even after later scenes register a new one.
    /// </summary>
    public void AddTutoElement(string key, TutoElement element)
    {
        if (_tutoElements.ContainsKey(key))
        {
            return;
        }

        _tutoElements.Add(key, element);
    }

    /// <summary>
    /// Initialized at construction, so it is ready before any TutoElement's Start calls
    /// AddTutoElement.
    /// </summary>
    private readonly Dictionary<string, TutoElement> _tutoElements = new Dictionary<string, TutoElement>();
}
