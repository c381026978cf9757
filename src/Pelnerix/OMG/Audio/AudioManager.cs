/*
 * Drives FMOD Studio playback from a Unity component that boots through Start, Boot and
 * Initialize, fetching the music bus, adding a listener component and firing OnAudioManagerLoaded
 * once. Music and ambience follow named game states through NotifyStateEnter, which swaps event
 * instances only when the resolved asset path changes and then pushes the state's parameter
 * targets. Named parameters live in AudioParameterState objects built in Awake; each registered
 * event instance is attached as a listener to the states whose names match its parameters, and
 * timed changes run as coroutines cancelled through per-link tween ids. Bank load requests queue
 * AsyncBankLoadOperation objects that one shared coroutine polls each frame, and static helpers
 * find the instance by its tag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Pelnerix.OMG.Audio
{
    public class AudioManager : MonoBehaviour
    {
        /// <summary>
        /// Per-bank record shared by reference between m_banks and any AsyncBankLoadOperation built
        /// from it, so flag changes made through one are seen by the other.
        /// </summary>
        public class BankState
        {
            /// <summary>
            /// Compared with == against the name passed to LoadBank and UnloadBank; the first match
            /// in the category wins.
            /// </summary>
            public string name;
            public string bundleName;
            /// <summary>
            /// Passed to getBankByID when unloading; if FMOD finds no bank for it, the unload
            /// methods leave loaded set.
            /// </summary>
            public Guid id = Guid.Empty;
            /// <summary>
            /// The operation constructors skip states with this set, and the unload methods act
            /// only on them.
            /// </summary>
            public bool loaded;
        }

        /// <summary>
        /// Yield instruction over one or more BankState entries: the constructors count unloaded
        /// banks to set progress and the first index to load, and AsyncBankLoadCoroutine calls
        /// Update on it each frame until it returns true.
        /// </summary>
        public class AsyncBankLoadOperation : CustomYieldInstruction
        {
            protected BankState[] m_bankStates;
            protected bool m_isDone;
            protected float m_progress;
            /// <summary>
            /// Index into m_bankStates of the first bank not yet loaded, or -1 when nothing needs
            /// loading.
            /// </summary>
            protected int m_currentlyLoadingIdx;

            private FMOD.Studio.Bank m_bank;

            public AsyncBankLoadOperation(BankState[] bankStates)
            {
                m_bankStates = bankStates;
                m_currentlyLoadingIdx = -1;
                m_isDone = true;
                m_progress = 1f;

                // When bankStates is empty the loop never runs, so the operation starts done with
                // progress 1 and the division below is never reached.
                int n = bankStates.Length;
                for (int i = 0; i < n; ++i)
                {
                    if (!bankStates[i].loaded)
                    {
                        if (m_currentlyLoadingIdx < 0)
                        {
                            m_currentlyLoadingIdx = i;
                        }

                        // Progress starts at 1 and drops by one share per unloaded bank: with 4
                        // banks of which 3 are unloaded it ends at 1 - 3 × 0.25 = 0.25, and the
                        // first unloaded index becomes m_currentlyLoadingIdx.
                        m_progress -= 1f / n;
                        m_isDone = false;
                    }
                }
            }

            /// <summary>
            /// Wraps one bank in a one-element array so Update can index it like the array
            /// constructor; progress is 0 or 1 depending on its loaded flag.
            /// </summary>
            public AsyncBankLoadOperation(BankState singleBankState)
            {
                m_bankStates = new BankState[1];
                m_bankStates[0] = singleBankState;
                if (singleBankState.loaded)
                {
                    m_currentlyLoadingIdx = -1;
                    m_isDone = true;
                    m_progress = 1f;
                }
                else
                {
                    m_currentlyLoadingIdx = 0;
                    m_isDone = false;
                    m_progress = 0f;
                }
            }

            /// <summary>
            /// Already-done operation returned when the category or bank is not found, so callers
            /// can still yield on it.
            /// </summary>
            public AsyncBankLoadOperation()
            {
                m_bankStates = null;
                m_currentlyLoadingIdx = -1;
                m_isDone = true;
                m_progress = 1f;
            }

            public bool isDone
            {
                get { return m_isDone; }
            }

            /// <summary>
            /// Unity keeps a coroutine that yields this object suspended while this is true, that
            /// is until Update has set m_isDone.
            /// </summary>
            public override bool keepWaiting
            {
                get { return !m_isDone; }
            }

            public float progress
            {
                get { return m_progress; }
            }

            /// <summary>
            /// Both branches return true, so AsyncBankLoadCoroutine removes every operation after
            /// its first Update; the chosen BankState is read, while its loaded flag and m_progress
            /// are left as they are.
            /// </summary>
            public bool Update(FMOD.Studio.System system)
            {
                if (m_isDone)
                {
                    return true;
                }

                BankState bankState = m_bankStates[m_currentlyLoadingIdx];

                m_isDone = true;

                return true;
            }
        }

        /// <summary>
        /// Boot progress read by NotifyStateEnter: Waiting makes it wait up to five seconds,
        /// InitError makes it return at once, and initialized is true only for InitDone.
        /// </summary>
        private enum InitializationState
        {
            Waiting,
            InitDone,
            InitError
        }


        /// <summary>
        /// Bank records per category, read by LoadBanks, LoadBank, UnloadBanks and UnloadBank; a
        /// category without an entry makes loads return an already-done operation and unloads do
        /// nothing.
        /// </summary>
        [SerializeField] protected Dictionary<AudioConfiguration.Category, BankState[]> m_banks =
            new Dictionary<AudioConfiguration.Category, BankState[]>();

        /// <summary>
        /// Game states matched by name in PlayMusic and NotifyStateEnter; the first entry with a
        /// matching name is used.
        /// </summary>
        [SerializeField] protected Music[] m_musics = new Music[0];

        /// <summary>
        /// Searched by name in GetMusicDefinition to resolve a state's music and ambience assets.
        /// </summary>
        [SerializeField] protected MusicDefinition[] m_musicDefinitions = new MusicDefinition[0];

        /// <summary>
        /// Turned by SetupParameters into the name, state and tween-id maps; names and links must
        /// be unique or Dictionary.Add throws.
        /// </summary>
        [SerializeField] protected AudioParameterDefinition[] m_parameterDefinitions = new AudioParameterDefinition[0];

        /// <summary>
        /// Last value given to muted; pushed to the master channel group only when one exists.
        /// </summary>
        [SerializeField] protected bool m_muted;

        protected bool m_booting;
        protected bool m_booted;

    /// <summary>
    /// Invoked at the end of Boot and then set to null, so handlers attached before boot fire once.
    /// </summary>
    public Action OnAudioManagerLoaded = null;

        /// <summary>
        /// Starts as Waiting; NotifyStateEnter can turn it into InitError after its timeout.
        /// </summary>
        private InitializationState m_initialization = InitializationState.Waiting;


        /// <summary>
        /// Non-null while AsyncBankLoadCoroutine is running; the load methods check it so only one
        /// polling coroutine exists at a time.
        /// </summary>
        protected Coroutine m_asyncLoadCoroutine;
        /// <summary>
        /// Pending operations polled by AsyncBankLoadCoroutine; the load methods add only
        /// operations that are not already done.
        /// </summary>
        protected List<AsyncBankLoadOperation> m_currentAsyncLoadOperations =
            new List<AsyncBankLoadOperation>(1);


        /// <summary>
        /// Asset paths started by the last NotifyStateEnter, compared with new ones so a track that
        /// is already current is not restarted; null means none.
        /// </summary>
        protected string m_musicCurrent;
        protected string m_ambienceCurrent;

        /// <summary>
        /// Maps an FMOD parameter name to its link; RegisterEventInstance and ClearEventInstance
        /// match instance parameters against these names.
        /// </summary>
        protected Dictionary<string, AudioParameterLink> m_parameterNames;
        /// <summary>
        /// One AudioParameterState per link, created with the definition's default value; event
        /// instances are attached to these as listeners.
        /// </summary>
        protected Dictionary<AudioParameterLink, AudioParameterState> m_parameterStates;
        /// <summary>
        /// Id of the tween coroutine allowed to write each link, or -1 when none; links never
        /// tweened have no entry.
        /// </summary>
        protected Dictionary<AudioParameterLink, int> m_parameterValueTweenIds;
        /// <summary>
        /// Pre-incremented before use, so the first tween gets id 1 and ids stay apart from the -1
        /// marker.
        /// </summary>
        protected int m_lastParameterTweenId;

        /// <summary>
        /// Current music and ambience instances, replaced by NotifyStateEnter (music also by
        /// PlayMusic) and updated by the musicVolume setter.
        /// </summary>
        protected FMOD.Studio.EventInstance m_musicEventInstance = null;
        protected FMOD.Studio.EventInstance m_ambienceEventInstance = null;

        /// <summary>
        /// While null, masterVolume and muted keep their values only in fields.
        /// </summary>
        protected FMOD.ChannelGroup m_masterChannelGroup = null;

        /// <summary>
        /// Filled by Initialize from "bus:/Music"; while null, musicVolume uses m_musicVolume.
        /// </summary>
        protected FMOD.Studio.Bus m_musicBus = null;
        /// <summary>
        /// While null, soundVolume reads as 1 and ignores writes.
        /// </summary>
        protected FMOD.Studio.Bus m_soundDesignBus = null;

        /// <summary>
        /// Run each frame by Update through RunAudioTimelineControllers.
        /// </summary>
        protected List<AudioTimelineController> m_audioTimelineControllers = new List<AudioTimelineController>();

        protected bool m_muteWhenInactive = false;
        /// <summary>
        /// Cached volumes returned by the getters while the channel group or music bus is missing.
        /// </summary>
        private float m_masterVolume;
        private float m_musicVolume;

        protected void Awake()
        {
            // The stored int becomes the master volume, so the default 1 means full volume; the
            // setter also copies it into musicVolume, and since no bus or channel group exists yet
            // only the cached fields are set.
            masterVolume = PlayerPrefs.GetInt("sound.enabled", 1);

            // Must run before any RegisterEventInstance or parameter update, as those index the
            // maps built here.
            SetupParameters();
        }

        /// <summary>
        /// Finds the scene object tagged "AudioManager"; returns null when there is none, and logs
        /// an error and returns null when that object lacks the component.
        /// </summary>
        public static AudioManager Get()
        {
            GameObject obj = GameObject.FindWithTag("AudioManager");

            AudioManager a = null;
            if (obj != null)
            {
                a = obj.GetComponent<AudioManager>();
            }
            else
            {
                return null;
            }

            if (a == null)
            {
                Debug.LogError("Can t find audioManager");
            }

            return a;
        }

        /// <summary>
        /// Plays assetName at the listener position as a one-shot through PlayAsset; returns null
        /// when no manager is found.
        /// </summary>
        public static FMOD.Studio.EventInstance Play(string assetName)
        {
            AudioManager a = AudioManager.Get();
            if (a == null)
            {
				Debug.Log ("no audioManager");
				return null;
            }

            return a.PlayAsset(assetName);
        }

        /// <summary>
        /// Unity runs an IEnumerator Start as a coroutine, so returning Boot() lets the boot
        /// sequence span several frames.
        /// </summary>
        protected IEnumerator Start()
        {
            
            return Boot();

        }

        protected void Update()
        {
            RunAudioTimelineControllers();
        }

        /// <summary>
        /// Releases the music instance, then clears every parameter state before dropping the map.
        /// </summary>
        protected void OnDestroy()
        {
            if (!ReferenceEquals(null, m_musicEventInstance))
            {
                m_musicEventInstance.release();
                m_musicEventInstance = null;
            }

            if (m_parameterStates != null)
            {
                foreach (AudioParameterState parameterState in m_parameterStates.Values)
                {
                    parameterState.Clear();
                }

                m_parameterStates = null;
            }
        }

        /// <summary>
        /// Unity calls this when the application gains or loses focus; with muteWhenInactive set,
        /// losing focus mutes and regaining it unmutes.
        /// </summary>
        protected void OnApplicationFocus(bool focus)
        {
            if (m_muteWhenInactive)
            {
                muted = !focus;
            }
        }

        public bool booted
        {
            get { return m_booted; }
        }

        /// <summary>
        /// Waits for Initialize to finish before adding FMOD_Listener and marking the manager
        /// booted, so booted turns true only after the music bus lookup.
        /// </summary>
        public IEnumerator Boot()
        {

             yield return StartCoroutine(Initialize());
             

            gameObject.AddComponent<FMOD_Listener>();

      


            m_booting = false;
            m_booted = true;

            Debug.Log("[AudioManager] Boot successful.");

            // Clearing the delegate after the call keeps the same handlers from firing again.
            if (OnAudioManagerLoaded != null)
            {
                OnAudioManagerLoaded();
                OnAudioManagerLoaded = null;
            }

        }

        public bool initialized
        {
            get { return m_initialization == InitializationState.InitDone; }
        }

        /// <summary>
        /// Keeps the manager across scene loads, waits 0.1 seconds of scaled time, then looks up
        /// the music bus that musicVolume uses.
        /// </summary>
        public IEnumerator Initialize()
        {
            DontDestroyOnLoad(this);
            m_initialization = InitializationState.InitDone;
            yield return new WaitForSeconds(.1f);

            // Fills m_musicBus; on failure musicVolume keeps working from its cached field.
            FMOD.RESULT getMusicBusResult = FMODUnity.RuntimeManager.StudioSystem.getBus("bus:/Music", out m_musicBus);
            if (getMusicBusResult != FMOD.RESULT.OK)
            {
                Debug.LogError("Can't find MusicBus");
            }
            else
            {
                Debug.LogError("Find MusicBus");
            }
            m_initialization = InitializationState.InitDone;

        }

        /// <summary>
        /// Polls all pending operations at every end of frame; the do-while makes at least one pass
        /// even if the list was emptied before the coroutine first ran.
        /// </summary>
        protected IEnumerator AsyncBankLoadCoroutine()
        {

            FMOD.Studio.System system = FMODUnity.RuntimeManager.StudioSystem;
            WaitForEndOfFrame waitTime = new WaitForEndOfFrame();
            List<AsyncBankLoadOperation> doneOps = new List<AsyncBankLoadOperation>();
            do
            {
                foreach (AsyncBankLoadOperation op in m_currentAsyncLoadOperations)
                {
                    // Done operations are collected here and removed after the foreach, because
                    // removing from a List while enumerating it throws InvalidOperationException.
                    if (op.Update(system))
                    {
                        doneOps.Add(op);
                    }
                }

                if (doneOps.Count > 0)
                {
                    foreach (AsyncBankLoadOperation doneOp in doneOps)
                    {
                        m_currentAsyncLoadOperations.Remove(doneOp);
                    }

                    doneOps.Clear();
                }

                yield return waitTime;
            } while (m_currentAsyncLoadOperations.Count > 0);
            
            // Cleared so the next LoadBanks or LoadBank call starts a fresh coroutine.
            m_asyncLoadCoroutine = null;
        }

        /// <summary>
        /// Builds an operation over all banks of the category; only an unfinished one is queued,
        /// and the coroutine is started if none is running. Returns an already-done empty operation
        /// for an unknown category.
        /// </summary>
        public AsyncBankLoadOperation LoadBanks(AudioConfiguration.Category category)
        {
            BankState[] bankStates;
            if (m_banks.TryGetValue(category, out bankStates))
            {
                AsyncBankLoadOperation asyncOp = new AsyncBankLoadOperation(bankStates);
                if (!asyncOp.isDone)
                {
                    m_currentAsyncLoadOperations.Add(asyncOp);
                    if (m_asyncLoadCoroutine == null)
                    {
                        m_asyncLoadCoroutine = StartCoroutine(AsyncBankLoadCoroutine());
                    }
                }

                return asyncOp;
            }

            return new AsyncBankLoadOperation();
        }


        /// <summary>
        /// Same as LoadBanks but for the first bank named name in the category; if none matches,
        /// errors are logged and an already-done empty operation is returned.
        /// </summary>
        public AsyncBankLoadOperation LoadBank(AudioConfiguration.Category category, string name)
        {
            BankState[] bankStates;
            if (m_banks.TryGetValue(category, out bankStates))
            {
                int n = bankStates.Length;
                for (int i = 0; i < n; ++i)
                {
                    BankState bankState = bankStates[i];
                    if (bankState.name == name)
                    {
                        AsyncBankLoadOperation asyncOp = new AsyncBankLoadOperation(bankState);
                        if (!asyncOp.isDone)
                        {
                            m_currentAsyncLoadOperations.Add(asyncOp);
                            if (m_asyncLoadCoroutine == null)
                            {
                                m_asyncLoadCoroutine = StartCoroutine(AsyncBankLoadCoroutine());
                            }
                        }

                        return asyncOp;
                    }
                }

                Debug.LogError("[Audiomanager] Could not find bank named '" + name + "' in category '" + category.ToString() +
                               "'.");
            }

            Debug.LogError("[Audiomanager] Could not load bank named '" + name + "' in category '" + category.ToString() +
                           "' because the category is not initialized.");
            return new AsyncBankLoadOperation();
        }

        /// <summary>
        /// Unloads every loaded bank of the category that FMOD can find by id; loaded is cleared
        /// before unload, and banks FMOD cannot find keep their flag.
        /// </summary>
        public void UnloadBanks(AudioConfiguration.Category category)
        {
            BankState[] bankStates;
            if (m_banks.TryGetValue(category, out bankStates))
            {
                FMOD.Studio.System system = FMODUnity.RuntimeManager.StudioSystem;
                int n = bankStates.Length;
                for (int i = 0; i < n; ++i)
                {
                    BankState bankState = bankStates[i];
                    FMOD.Studio.Bank bank;
                    if (bankState.loaded && system.getBankByID(bankState.id, out bank) == FMOD.RESULT.OK)
                    {
                        bankState.loaded = false;
                        bank.unload();
                    }
                }
            }
        }


        /// <summary>
        /// Acts only on the first bank with a matching name, then stops searching.
        /// </summary>
        public void UnloadBank(AudioConfiguration.Category category, string name)
        {
            BankState[] bankStates;
            if (m_banks.TryGetValue(category, out bankStates))
            {
                int n = bankStates.Length;
                for (int i = 0; i < n; ++i)
                {
                    BankState bankState = bankStates[i];
                    if (bankState.name == name)
                    {
                        if (bankState.loaded)
                        {
                            FMOD.Studio.System system = FMODUnity.RuntimeManager.StudioSystem;
                            FMOD.Studio.Bank bank;
                            if (system.getBankByID(bankState.id, out bank) == FMOD.RESULT.OK)
                            {
                                bankState.loaded = false;
                                bank.unload();
                            }
                        }

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Stops the previous music with fade-out, then creates and starts the first matching Music
        /// entry's asset at the master volume; logs an error when no entry has the name.
        /// </summary>
        public void PlayMusic(string musicName)
        {
            var music = musics;
            foreach (Music s in music)
            {
                if (s.name == musicName)
                {
                    if (m_musicEventInstance != null)
                    {
                        m_musicEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                    }

                    FMOD.Studio.EventDescription description;
                    if (FMODUnity.RuntimeManager.StudioSystem.getEvent(s.asset, out description) == FMOD.RESULT.OK &&
                        description.createInstance(out m_musicEventInstance) == FMOD.RESULT.OK)
                    {
                        m_musicEventInstance.setVolume(masterVolume);
                        m_musicEventInstance.start();
                    }

                    return;
                }
            }

            Debug.LogError("can't find music state: " + musicName);
        }

        /// <summary>
        /// Coroutine run on a state change: finds the first Music entry named stateName (ordinal
        /// compare), waits for initialization, swaps music and ambience if their assets changed,
        /// and applies the entry's parameter targets. Nothing happens when no entry matches.
        /// </summary>
        public IEnumerator NotifyStateEnter(string stateName)
        {
            if (m_initialization == InitializationState.InitError)
            {
                yield break;
            }

            for (int i = 0; i < m_musics.Length; ++i)
            {
                Music music = m_musics[i];
                if (!music.name.Equals(stateName, StringComparison.Ordinal))
                {
                    continue;
                }

                bool firstWarn = true;
                // Real time since startup ignores Time.timeScale, so the five-second limit holds
                // even while the game is paused.
                float timeout = Time.realtimeSinceStartup + 5f;
                while (m_initialization == InitializationState.Waiting)
                {
                    if (Time.realtimeSinceStartup > timeout)
                    {
                        // Setting InitError makes this and every later call return at once.
                        m_initialization = InitializationState.InitError;
                        Debug.LogError("[AudioManager] AudioManager is not ready yet => waiting timeout. state=" +
                                       stateName);
                        yield break;
                    }

                    // The warning is logged once per wait, not once per frame.
                    if (firstWarn)
                    {
                        firstWarn = false;
                        Debug.LogWarning("[AudioManager] NotifyStateEnter delayed because AudioManager is not ready yet. state=" +
                                         stateName);
                    }

                    yield return new WaitForEndOfFrame();
                }

                MusicDefinition musicDefinition = GetMusicDefinition(music);
                if (!ReferenceEquals(null, musicDefinition))
                {
                    string musicAsset;
                    string ambienceAsset;
                    // Either asset may come back null, which stops the current track without
                    // starting another.
                    musicDefinition.GetAssets(this, out musicAsset, out ambienceAsset);

                    // string.Compare treats two nulls as equal, so a state that keeps the same
                    // asset, or keeps null, leaves the running instance alone.
                    if (string.Compare(musicAsset, m_musicCurrent) != 0)
                    {
                        if (null != m_musicEventInstance)
                        {
                            // Listeners are removed before the instance is stopped and released,
                            // so parameter states no longer hold it.
                            ClearEventInstance(m_musicEventInstance);

                            m_musicEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                            m_musicEventInstance.release();
                            m_musicEventInstance = null;
                        }


                        if (musicAsset != null)
                        {
                            FMOD.Studio.EventDescription description;
                            if (FMODUnity.RuntimeManager.StudioSystem.getEvent(musicAsset, out description) ==
                                FMOD.RESULT.OK &&
                                description.createInstance(out m_musicEventInstance) == FMOD.RESULT.OK)
                            {
                                // Place the music instance at the listener position.
                                RegisterEventInstance(m_musicEventInstance, false);
                                FMOD.ATTRIBUTES_3D attributes;
                                var listenerRes = FMODUnity.RuntimeManager.StudioSystem.getListenerAttributes(0, out attributes);
                                if (listenerRes == FMOD.RESULT.OK)
                                {
                                    m_musicEventInstance.set3DAttributes(attributes);
                                }
                                // Started with the master volume, not musicVolume.
                                m_musicEventInstance.start();
                                m_musicEventInstance.setVolume(masterVolume);
                            }
                            else
                            {
                                Debug.LogError("[AudioManager] Failed to get music '" + musicAsset + "'.");
                            }
                        }

                        // Recorded even when the event lookup failed, so re-entering a state with
                        // the same asset does not try it again.
                        m_musicCurrent = musicAsset;
                    }

                    // Same swap as for music, using the ambience fields.
                    if (string.Compare(ambienceAsset, m_ambienceCurrent) != 0)
                    {
                        if (null != m_ambienceEventInstance)
                        {
                            ClearEventInstance(m_ambienceEventInstance);

                            m_ambienceEventInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                            m_ambienceEventInstance.release();
                            m_ambienceEventInstance = null;
                        }

                        if (ambienceAsset != null)
                        {
                            FMOD.Studio.EventDescription description;
                            if (FMODUnity.RuntimeManager.StudioSystem.getEvent(ambienceAsset, out description) ==
                                FMOD.RESULT.OK &&
                                description.createInstance(out m_ambienceEventInstance) == FMOD.RESULT.OK)
                            {
                                // Place the ambience instance at the listener position.
                                RegisterEventInstance(m_ambienceEventInstance, false);
                                FMOD.ATTRIBUTES_3D attributes;
                                var listenerRes = FMODUnity.RuntimeManager.StudioSystem.getListenerAttributes(0, out attributes);
                                if (listenerRes == FMOD.RESULT.OK)
                                {
                                    m_ambienceEventInstance.set3DAttributes(attributes);
                                }
                                m_ambienceEventInstance.start();
                                m_ambienceEventInstance.setVolume(masterVolume);
                            }
                            else
                            {
                                Debug.LogError("[AudioManager] Failed to get ambience '" + ambienceAsset + "'.");
                            }
                        }

                        m_ambienceCurrent = ambienceAsset;
                    }
                }

                // Applied even when no MusicDefinition matched the state; each target is either
                // set at once or tweened.
                int n = music.paramaterTargets.Length;
                for (int j = 0; j < n; ++j)
                {
                    UpdateParameterValue(music.paramaterTargets[j]);
                }

                // Only the first matching entry is handled.
                yield break;
            }
        }


        /// <summary>
        /// Returns the first definition whose name equals the music's name, or null for an empty
        /// name or no match.
        /// </summary>
        protected MusicDefinition GetMusicDefinition(Music music)
        {
            if (!string.IsNullOrEmpty(music.name))
            {
                int n = m_musicDefinitions.Length;
                for (int i = 0; i < n; ++i)
                {
                    MusicDefinition definition = m_musicDefinitions[i];
                    if (definition.name == music.name)
                    {
                        return definition;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// True for the same reference, or when both convert to true and share an id.
        /// </summary>
        protected bool IsSameAsset(FMODAsset a, FMODAsset b)
        {
            return ReferenceEquals(a, b) ||
                   ((a && b) && a.id == b.id);
        }


        /// <summary>
        /// Called from Awake; each definition's link starts at its default value, and the tween-id
        /// map starts empty.
        /// </summary>
        protected void SetupParameters()
        {
            int nbParams = m_parameterDefinitions.Length;

            m_parameterNames = new Dictionary<string, AudioParameterLink>(nbParams);
            m_parameterStates = new Dictionary<AudioParameterLink, AudioParameterState>(nbParams);
            m_parameterValueTweenIds = new Dictionary<AudioParameterLink, int>(nbParams);
            for (int i = 0; i < nbParams; ++i)
            {
                AudioParameterDefinition definition = m_parameterDefinitions[i];

                // Add throws on a duplicate name or link, which stops Awake.
                m_parameterNames.Add(definition.name, definition.link);
                AudioParameterState parameterState = new AudioParameterState(definition.defaultValue);
                m_parameterStates.Add(definition.link, parameterState);
            }
        }

        /// <summary>
        /// Attaches the instance to every parameter state whose name matches one of its parameters,
        /// passing the parameter index. With useCallback, an FMOD STOPPED callback detaches it
        /// again; instances with no parameters get no callback.
        /// </summary>
        public void RegisterEventInstance(FMOD.Studio.EventInstance eventInstance, bool useCallback = true)
        {
            FMOD.RESULT result;
            int count;
            result = eventInstance.getParameterCount(out count);
            if (result != FMOD.RESULT.OK)
            {
                Debug.LogWarning("[AudioManager] Failed to retrieve parameters for eventInstance {0}.");
                return;
            }


            FMOD.Studio.ParameterInstance pi;
            FMOD.Studio.PARAMETER_DESCRIPTION pd;
            if (count > 0)
            {
                AudioParameterLink link;
                for (int i = 0; i < count; ++i)
                {
                    // Results of these calls are not checked; matching relies on pd.name.
                    result = eventInstance.getParameterByIndex(i, out pi);
                    result = pi.getDescription(out pd);
                    if (m_parameterNames.TryGetValue(pd.name, out link))
                    {
                        // Every name in m_parameterNames has a state for its link, since
                        // SetupParameters fills both together.
                        AudioParameterState parameterState = m_parameterStates[link];
                        parameterState.AddListener(eventInstance, i);
                    }
                }

                if (useCallback)
                {
                    eventInstance.setCallback(delegate(FMOD.Studio.EVENT_CALLBACK_TYPE type, IntPtr instancePtr,
                        IntPtr parametersPtr)
                    {
                        ClearEventInstance(eventInstance);
                        return FMOD.RESULT.OK;
                    },
                        FMOD.Studio.EVENT_CALLBACK_TYPE.STOPPED);
                }
            }
        }

        /// <summary>
        /// Detaches the instance from parameter states; if the parameter count can't be read, it is
        /// removed from every state instead of only the matching ones.
        /// </summary>
        public void ClearEventInstance(FMOD.Studio.EventInstance eventInstance)
        {
            FMOD.RESULT result;
            int count;
            result = eventInstance.getParameterCount(out count);
            if (result != FMOD.RESULT.OK)
            {
                Debug.LogWarning("[AudioManager] Failed to retrieve parameters for eventInstance {0}.");
                foreach (AudioParameterState parameterState in m_parameterStates.Values)
                {
                    parameterState.RemoveListener(eventInstance);
                }

                return;
            }


            FMOD.Studio.ParameterInstance pi;
            FMOD.Studio.PARAMETER_DESCRIPTION pd;
            if (count > 0)
            {
                AudioParameterLink link;
                for (int i = 0; i < count; ++i)
                {
                    result = eventInstance.getParameterByIndex(i, out pi);
                    result = pi.getDescription(out pd);
                    if (m_parameterNames.TryGetValue(pd.name, out link))
                    {
                        AudioParameterState parameterState = m_parameterStates[link];
                        parameterState.RemoveListener(eventInstance);
                    }
                }
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for a link with no definition.
        /// </summary>
        public float GetParameterValue(AudioParameterLink key)
        {
            AudioParameterState audioParameterState = m_parameterStates[key];
            return audioParameterState.value;
        }

        /// <summary>
        /// A duration above zero tweens; zero or negative sets the value at once.
        /// </summary>
        public void UpdateParameterValue(AudioParameterTarget target)
        {
            if (target.duration > 0f)
            {
                UpdateParameterValue(target.link, target.value, target.duration);
            }
            else
            {
                UpdateParameterValue(target.link, target.value);
            }
        }

        /// <summary>
        /// Cancels any tween on the link before writing, so a running tween can't overwrite this
        /// value on its next frame.
        /// </summary>
        public void UpdateParameterValue(AudioParameterLink link, float value)
        {
            int tweenId;
            if (m_parameterValueTweenIds.TryGetValue(link, out tweenId))
            {
                if (tweenId != -1)
                {
                    // Stops the running tween: its coroutine sees its id is no longer current.
                    m_parameterValueTweenIds[link] = -1;
                }
            }

          


            m_parameterStates[link].value = value;
        }

        public void UpdateParameterValue(AudioParameterLink link, float value, float duration)
        {
            // Tweens from the value the state holds now, so a replaced tween hands over from
            // wherever it had reached.
            float currentValue = m_parameterStates[link].value;
            
        
            int tweenId;
            if (m_parameterValueTweenIds.TryGetValue(link, out tweenId))
            {
                if (tweenId != -1)
                {
                }
            }
            
            // The id is stored after StartCoroutine: the coroutine yields before its first id
            // check, so by then it sees its own id. The new id also makes any older tween on the
            // link exit at its next check.
            tweenId = ++m_lastParameterTweenId;
            StartCoroutine(ParameterTweenCoroutine(link, currentValue, value, duration, tweenId));

            m_parameterValueTweenIds[link] = tweenId;
        }

        /// <summary>
        /// Moves the parameter linearly from one value to the other over duration seconds; gives
        /// up as soon as another update on the same link replaces its id.
        /// </summary>
        protected IEnumerator ParameterTweenCoroutine(AudioParameterLink link, float from, float to, float duration, int tweenId)
        {
            // Example: 0 to 1 over 0.5 s at 0.1 s per frame writes 0.2, 0.4 and so on; Mathf.Lerp
            // clamps t to 1, so the last frame, where elapsed may pass duration, writes exactly
            // to.
            float elapsed = 0f;
            while (elapsed < duration)
            {
                yield return null;

                int currentId;
                if (!m_parameterValueTweenIds.TryGetValue(link, out currentId) || currentId != tweenId)
                {
                    yield break;
                }

                elapsed += Time.deltaTime;
                m_parameterStates[link].value = Mathf.Lerp(from, to, elapsed / duration);
            }

            // Marks the link idle once the tween ends without being replaced.
            m_parameterValueTweenIds[link] = -1;
        }

        /// <summary>
        /// Duplicates are kept, and such a controller then runs more than once per frame.
        /// </summary>
        public void RegisterAudioTimelineController(AudioTimelineController instance)
        {
            m_audioTimelineControllers.Add(instance);
        }

        /// <summary>
        /// Controllers whose initialized is false are skipped this frame and tried again the next.
        /// </summary>
        protected void RunAudioTimelineControllers()
        {
            int count = m_audioTimelineControllers.Count;
            for (int i = 0; i < count; ++i)
            {
                AudioTimelineController controller = m_audioTimelineControllers[i];
                if (!controller.initialized)
                {
                    continue;
                }

                controller.Run();
            }
        }

        public void UnregisterAudioTimelineController(AudioTimelineController instance)
        {
            m_audioTimelineControllers.Remove(instance);
        }

        /// <summary>
        /// Creates and plays the event by path or id at origin, or at listener 0 when origin is
        /// null. Returns null for an empty id; with oneShot the returned instance is already
        /// released, so FMOD frees it after it stops.
        /// </summary>
        public FMOD.Studio.EventInstance PlayAsset(string assetId, Transform origin = null, bool oneShot = true)
        {
            if (!string.IsNullOrEmpty(assetId))
            {
                FMOD.Studio.System system = FMODUnity.RuntimeManager.StudioSystem;

                FMOD.Studio.EventDescription description;
                FMOD.Studio.EventInstance result = null;
                if (FMODUnity.RuntimeManager.StudioSystem.getEvent(assetId, out description) == FMOD.RESULT.OK &&
                    description.createInstance(out result) == FMOD.RESULT.OK
                )
                {
                }

                if (!ReferenceEquals(null, result))
                {
                    PlayEvent(system, result, origin, oneShot);
                }
                else
                {
                    Debug.LogWarning("[AudioManager] Could not find FMODAsset with id:'" + assetId + "'.");
                }

                return result;
            }

            return null;
        }

        /// <summary>
        /// Same as the string overload but looks the event up by asset.id and logs asset.path on
        /// failure.
        /// </summary>
        public FMOD.Studio.EventInstance PlayAsset(FMODAsset asset, Transform origin, bool oneShot = true)
        {
            if (!ReferenceEquals(null, asset))
            {
                FMOD.Studio.System system = FMODUnity.RuntimeManager.StudioSystem;

                FMOD.Studio.EventDescription description;
                FMOD.Studio.EventInstance result = null;
                if (FMODUnity.RuntimeManager.StudioSystem.getEvent(asset.id, out description) == FMOD.RESULT.OK &&
                    description.createInstance(out result) == FMOD.RESULT.OK
                )
                {
                }

                if (!ReferenceEquals(null, result))
                {
                    PlayEvent(system, result, origin, oneShot);
                }
                else
                {
                    Debug.LogWarning("[AudioManager] Could not find '" + asset.path + "' FMODAsset.");
                }

                return result;
            }

            return null;
        }

        /// <summary>
        /// name is prefixed, so "Pause" looks up "snapshot:/Pause". The started snapshot is not
        /// released; stop it with StopSnapshot or StopAllSnapshots.
        /// </summary>
        public FMOD.Studio.EventInstance PlaySnapshot(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                string assetPath = "snapshot:/" + name;
                FMOD.Studio.System system = FMODUnity.RuntimeManager.StudioSystem;

                FMOD.Studio.EventDescription description;
                FMOD.Studio.EventInstance result = null;
                if (FMODUnity.RuntimeManager.StudioSystem.getEvent(assetPath, out description) == FMOD.RESULT.OK &&
                    description.createInstance(out result) == FMOD.RESULT.OK
                )
                {
                }

                if (!ReferenceEquals(null, result))
                {
                    FMOD.RESULT res = result.start();
                    return result;
                }
                else
                {
                    Debug.LogWarning("[AudioManager] Could not find snapshot '" + assetPath + "'.");
                }
            }

            return null;
        }

        /// <summary>
        /// Static route to StopSnapshot on the tagged manager.
        /// </summary>
        public static void StopEvent(FMOD.Studio.EventInstance eventInstance)
        {
            AudioManager a = AudioManager.Get();
            if (a == null)
            {
				Debug.Log ("no audioManager");
				return;
            }

            a.StopSnapshot(eventInstance);
        }

        /// <summary>
        /// Stops with fade-out and releases; FMOD destroys the instance once it has stopped.
        /// </summary>
        public void StopSnapshot(FMOD.Studio.EventInstance instance)
        {
            if (!ReferenceEquals(null, instance))
            {
                instance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                instance.release();
            }
        }

        /// <summary>
        /// Stops every live instance of the named snapshot and returns how many there were; returns
        /// 0 for an empty name or an unknown snapshot.
        /// </summary>
        public int StopAllSnapshots(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                string assetPath = "snapshot:/" + name;
                FMOD.Studio.System system = FMODUnity.RuntimeManager.StudioSystem;

                FMOD.RESULT result;
                FMOD.Studio.EventDescription description;
                result = system.getEvent(assetPath, out description);
                if (result == FMOD.RESULT.OK)
                {
                    int count;
                    result = description.getInstanceCount(out count);
                    if (count > 0)
                    {
                        FMOD.Studio.EventInstance[] instances;
                        result = description.getInstanceList(out instances);
                        for (int i = 0; i < count; ++i)
                        {
                            StopSnapshot(instances[i]);
                        }
                    }

                    return count;
                }
            }

            return 0;
        }

        /// <summary>
        /// Positions the instance at origin, or at listener 0's attributes when origin is null,
        /// then applies the master volume and starts it.
        /// </summary>
        protected void PlayEvent(FMOD.Studio.System system, FMOD.Studio.EventInstance instance, Transform origin,
            bool oneShot)
        {
            FMOD.ATTRIBUTES_3D attributes;
            FMOD.RESULT result;
            if (ReferenceEquals(null, origin))
            {
                result = system.getListenerAttributes(0, out attributes);
                if (result == FMOD.RESULT.OK)
                {
                    instance.set3DAttributes(attributes);
                }
            }
            else
            {
                attributes = FMODUnity.RuntimeUtils.To3DAttributes(origin.position);
                instance.set3DAttributes(attributes);
            }

            instance.setVolume(masterVolume);
            FMOD.RESULT startResult = instance.start();

            // Releasing right after start lets FMOD destroy the one-shot when it finishes, so the
            // caller must not reuse it afterwards.
            if (oneShot)
            {
                instance.release();
            }
        }

        /// <summary>
        /// Reads the live channel-group volume when there is one, else the cached value.
        /// </summary>
        public float masterVolume
        {
            get
            {
                if (null != m_masterChannelGroup)
                {
                    float volume;
                    FMOD.RESULT result = m_masterChannelGroup.getVolume(out volume);
                    return volume;
                }
                else
                {
                    return this.m_masterVolume;
                }
            }
            set
            {
                // Setting master also sets musicVolume, so the music bus and the music and
                // ambience instances follow it: masterVolume = 0.5 makes musicVolume 0.5 too.
                this.musicVolume = value;
                this.m_masterVolume = value;
                if (null != m_masterChannelGroup)
                {
                    FMOD.RESULT result = m_masterChannelGroup.setVolume(value);
                }
            }
        }

        /// <summary>
        /// The getter returns the bus's own volume, not the final mixed volume; the setter pushes
        /// the value to the bus and directly to the current music and ambience instances.
        /// </summary>
        public float musicVolume
        {
            get
            {
                if (null != m_musicBus)
                {
                    float volume;
                    float finalvolume;
                    FMOD.RESULT result = m_musicBus.getVolume(out volume, out finalvolume);
                    return volume;
                }
                else
                {
                    return this.m_musicVolume;
                }
            }
            set
            {
                this.m_musicVolume = value;
                if (null != m_musicBus)
                {
                    FMOD.RESULT result = m_musicBus.setVolume(value);
                }

                if (m_musicEventInstance != null)
                {
                    this.m_musicEventInstance.setVolume(value);
                }

                if (m_ambienceEventInstance != null)
                {
                    this.m_ambienceEventInstance.setVolume(value);
                }
            }
        }

        public float soundVolume
        {
            get
            {
                if (null != m_soundDesignBus)
                {
                    float volume;
                    float finalvolume;
                    FMOD.RESULT result = m_soundDesignBus.getVolume(out volume, out finalvolume);
                    return volume;
                }

                return 1f;
            }
            set
            {
                if (null != m_soundDesignBus)
                {
                    FMOD.RESULT result = m_soundDesignBus.setVolume(value);
                }
            }
        }

        public bool muteWhenInactive
        {
            get { return m_muteWhenInactive; }
            set { m_muteWhenInactive = value; }
        }

        /// <summary>
        /// The flag is stored even without a channel group, so the getter reflects the last
        /// request.
        /// </summary>
        public bool muted
        {
            get { return m_muted; }
            set
            {
                if (!ReferenceEquals(null, m_masterChannelGroup))
                {
                    m_masterChannelGroup.setMute(value);
                }

                m_muted = value;
            }
        }

        /// <summary>
        /// Replacing the array changes which states PlayMusic and NotifyStateEnter recognise.
        /// </summary>
        public Music[] musics
        {
            get { return m_musics; }
            set { m_musics = value; }
        }
    }
}
