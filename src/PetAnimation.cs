/*
 * Shows a pet on screen by building a GAF movie clip for the pet's current evolution, hanging skin
 * clips on bones found inside that clip, and playing named animation sequences made of start,
 * middle and end parts. UpdateStaticAnim picks a looping "static" sequence from the pet's state,
 * and ResetStaticAnim plays it. A repeating three-second timer may interrupt it with a random idle
 * sequence for a few seconds, and a stop-event handler then brings the static one back. Effect
 * objects for dirt, soap, anger, touch, sickness, slaps and evolution are spawned as children and
 * switched on or off. Init must run with a PetDataController before skin, alpha or animation
 * calls, and Enabled gates both the static and idle playback.
 */
using DG.Tweening;
using GAF.Core;
using GAFInternal.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ClientMorphling;
using UnityEngine;
using FMOD.Studio;
using Pelnerix.OMG.Audio;

public class PetAnimation : MonoBehaviour
{
    /// <summary>
    /// Sorting value written into the pet clip's settings and into every skin clip's settings, so
    /// skins sort with the body.
    /// </summary>
    public int OrderInLayer;
    public bool NeedFx;
    /// <summary>
    /// Local scale and position given to the instantiated pet clip in CreateGaf; the root transform
    /// is scaled separately by age.
    /// </summary>
    public Vector3 AnimationScale = Vector3.one;
    public Vector3 AnimationOffset = Vector3.zero;
    /// <summary>
    /// When false, RefreshScaleByEvolutionType leaves the root scale untouched.
    /// </summary>
    public bool ScaleByAge = true;
    public string OrderingLayerName = "Default";
    /// <summary>
    /// Parent of the evolution charge effect; PlayEvolutionCharge counters this object's world
    /// scale on it.
    /// </summary>
    public GameObject FxParent;
    public GameObject FxSlap;
    public GameObject FxEvolutionCharge;
    public GameObject FxHappy;
    public GameObject FxBubbles;
    [SerializeField]
    private float _evolutionScaleMultiplier;
    [SerializeField]
    private AnimationCurve _evolutionScaleCurve;
    [SerializeField]
    private AnimationCurve _evolutionColorCurve;
    [HideInInspector]
    public bool Enabled;
    [HideInInspector]
    public PetDataController PetDataController;

    private GAFMovieClip _gafMovieClip;
    private Action _animationCallBack;
    private bool _idleEnabled = true;
    private int _pupilsRollingFrame = int.MaxValue;
    /// <summary>
    /// Zero means "not captured yet"; the first age-scale refresh stores the root's scale so later
    /// refreshes multiply the original rather than an already scaled value.
    /// </summary>
    private Vector3 _baseScale = Vector3.zero;
    /// <summary>
    /// Sequence now playing or about to play; PlayAnim* methods read its Looping flag and
    /// EndSequence to decide whether and how to switch.
    /// </summary>
    private AnimationSequenceData _currentAnimationSequenceData;
    /// <summary>
    /// Looping sequence that playback falls back to; chosen by UpdateStaticAnim and played by
    /// ResetStaticAnim.
    /// </summary>
    private AnimationSequenceData _currentStaticSequence;
    /// <summary>
    /// Override for the static choice set by angry, caress and item-flying calls; only sleeping
    /// ranks above it.
    /// </summary>
    private AnimationSequenceData _forcedAnimStatic;
    /// <summary>
    /// Running timed-loop coroutine, kept so a new PlayAnimLoopDuration can stop the earlier one.
    /// </summary>
    private IEnumerator _currentAnimationCoroutine;
    /// <summary>
    /// Handler most recently attached to the clip's on_stop_play; it is detached before the next
    /// one is attached, so at most one such handler is live.
    /// </summary>
    private Action<IGAFMovieClip> _currentStopAnimationCallBack;
    private Action<IGAFMovieClip> _globalStopAnimationCallBack;
    private Animator _dirtyParticleSystem;
    private Animator _angryAnimator;
    private Animator _touchAnimator;
    private ParticleSystem _soapParticleSystem;
    private Animator _sickAnimator;
    private GameObject _evolutionChargeFx;

    private EventInstance _evolutionSound;

    /// <summary>
    /// Skin type to the bone under which that skin's clip is instantiated; ResetSkins fills it, and
    /// types with no bone get no entry, so SkinPosition, SetSkin and RemoveSkin need a type that is
    /// present or the indexer throws.
    /// </summary>
    private readonly Dictionary<SkinType, Transform> _skinTransforms = new Dictionary<SkinType, Transform>();

    public GAFMovieClip GafMovieClip
    {
        get { return _gafMovieClip; }
    }

    /// <summary>
    /// Effects are built only when NeedFx is set; otherwise their fields stay null.
    /// </summary>
    private void Start()
    {
        if (this.NeedFx)
        {
            this.InitFxs();
        }
        // A sequence set before Start is kept; only a missing one falls back to the default.
        if (_currentStaticSequence == null)
        {
            _currentStaticSequence = AnimationSequences.DefaultSequence;
        }

        // Calls UpdateIdleAnim by name every 3 seconds, first after 3 seconds; that method itself
        // returns early while disabled.
        InvokeRepeating("UpdateIdleAnim", 3.0f, 3.0f);
    }

    /// <summary>
    /// Stops the evolution loop sound and unsubscribes from dirtiness changes, so the controller no
    /// longer calls into this destroyed component.
    /// </summary>
    protected virtual void OnDestroy()
    {
        if (_evolutionSound != null)
        {
            AudioManager.Get().StopSnapshot(this._evolutionSound);
        }
        if(this.PetDataController != null)
        {
            this.PetDataController.OnDirtinessUpdate -= this.OnDirtinessUpdate;
        }
    }

    /// <summary>
    /// Builds the dirt, soap, angry and touch effects as children at this object's origin with unit
    /// scale; dirt, angry and touch start inactive and are shown later, and the soap effect sits
    /// one unit up and one unit along negative z.
    /// </summary>
    private void InitFxs()
    {
        GameObject goDirtyParticleSystem = (GameObject)Instantiate(Resources.Load("pet_smellbad"));
        _dirtyParticleSystem = goDirtyParticleSystem.GetComponent<Animator>();
        _dirtyParticleSystem.transform.SetParent(transform);
        _dirtyParticleSystem.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        _dirtyParticleSystem.transform.localScale = Vector3.one;
        _dirtyParticleSystem.gameObject.SetActive(false);

        _soapParticleSystem = ((GameObject)Instantiate(FxBubbles)).GetComponent<ParticleSystem>();
        _soapParticleSystem.transform.SetParent(transform);
        _soapParticleSystem.transform.localPosition = new Vector3(0.0f, 1.0f, -1.0f);
        _soapParticleSystem.transform.localScale = Vector3.one;

        GameObject goAngry = (GameObject)Instantiate(Resources.Load("pet_angry"));
        _angryAnimator = goAngry.GetComponent<Animator>();
        _angryAnimator.transform.SetParent(transform);
        _angryAnimator.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        _angryAnimator.transform.localScale = Vector3.one;
        _angryAnimator.gameObject.SetActive(false);

        GameObject goTouch = (GameObject)Instantiate(Resources.Load("pet_touch"));
        _touchAnimator = goTouch.GetComponent<Animator>();
        _touchAnimator.transform.SetParent(transform);
        _touchAnimator.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        _touchAnimator.transform.localScale = Vector3.one;
        _touchAnimator.gameObject.SetActive(false);

        // Shows dirt straight away if the pet is already dirty when effects are built.
        this.RefreshDirtinessParticle();
    }

    /// <summary>
    /// Rebuilds everything for a controller: the old clip is removed at once so only the new clip
    /// sits under this transform, and skins must be reset after CreateGaf because their bones are
    /// looked up inside the new clip.
    /// </summary>
    public void Init(PetDataController petDataController)
    {
        if (_gafMovieClip != null)
        {
            DestroyImmediate(_gafMovieClip.gameObject);
        }

        this.PetDataController = petDataController;

        // Removing before adding keeps one subscription even when Init runs again with the same
        // controller.
        this.PetDataController.OnDirtinessUpdate -= this.OnDirtinessUpdate;
        this.PetDataController.OnDirtinessUpdate += this.OnDirtinessUpdate;

        this.CreateGaf();
        this.RefreshScaleByEvolutionType();
        this.ResetSkins();
        // Picking the static sequence first means ResetStaticAnim plays the state-matched
        // sequence.
        this.UpdateStaticAnim();
        this.ResetStaticAnim();
    }

    private void OnDirtinessUpdate(PetDataController p, float f)
    {
        this.RefreshDirtinessParticle();
    }

    /// <summary>
    /// With min threshold 20 and max 100, dirtiness 50 gives 0.5 and activates the effect, while
    /// dirtiness 20 is not above 20, becomes 0 and triggers close; the ratio only decides on or
    /// off.
    /// </summary>
    private void RefreshDirtinessParticle()
    {
        if(this._dirtyParticleSystem == null)
        {
            return;
        }

        int minBound = PetSettingsHandler.Instance.PetSettings.DIRTINESS_MIN_THRESHOLD;
        float dirtinessToDisplay = this.PetDataController.Dirtiness > minBound ? this.PetDataController.Dirtiness : 0;
        float value = dirtinessToDisplay / (float)PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE;
        if (value > 0.0f)
        {
            _dirtyParticleSystem.gameObject.SetActive(true);
        }
        else
        {
            Animator petAnimator = this._dirtyParticleSystem.GetComponent<Animator>();
            // An animator on an inactive object is not initialized, so the close trigger is only
            // sent when the effect has been shown.
            if (petAnimator.isInitialized)
            {
                petAnimator.SetTrigger("close");
            }
        }
    }

    /// <summary>
    /// Instantiates the prefab chosen by pet type, age type and animation name, copies this
    /// object's layer to every descendant including inactive ones so layer-based cameras treat it
    /// like the pet, then parents and positions it.
    /// </summary>
    public void CreateGaf()
    {
        PetType petType = this.PetDataController.PetType;
        LocalEvolution localEvolution = this.PetDataController.CurrentLocalEvolution;
        AgeType evoType = localEvolution.AgeType;
        string evoAnimName = localEvolution.AnimName;
        GameObject animationPet = AnimationResourceLibrary.Instance.GetPetAnimation(petType, evoType, evoAnimName);
        var petClipGo = (GameObject)Instantiate(animationPet);
        petClipGo.GetComponentsInChildren<Transform>(true).ForEach(t =>
        {
            t.gameObject.layer = gameObject.layer;
        });
        _gafMovieClip = petClipGo.GetComponent<GAFMovieClip>();
        Transform gafClipTransform = petClipGo.transform;
       
        gafClipTransform.SetParent(transform);
        gafClipTransform.localPosition = AnimationOffset;
        gafClipTransform.localScale = AnimationScale;

        // An individual material lets color and alpha changes affect only this pet; reload applies
        // the changed settings to the clip.
        _gafMovieClip.settings.hasIndividualMaterial = true;
        _gafMovieClip.settings.playInBackground = true;
        _gafMovieClip.settings.spriteLayerValue = OrderInLayer;
        _gafMovieClip.settings.spriteLayerName = OrderingLayerName;
        _gafMovieClip.settings.zLayerScale = 0.001f;
        _gafMovieClip.reload();

        _gafMovieClip.SetColor(Color.white);
    }

    /// <summary>
    /// Scales x and y by the age's scale and keeps z: a base of (2,2,1) with age scale 0.5 becomes
    /// (1,1,1).
    /// </summary>
    public void RefreshScaleByEvolutionType()
    {

        if (!this.ScaleByAge)
        {
            return;
        }

        if (this._baseScale == Vector3.zero)
        {
            this._baseScale = this.gameObject.transform.localScale;

        }

        float newScale = this.PetDataController.CurrentLocalEvolution.GetAge().Scale;

        float myAxeX = this._baseScale.x * newScale;
        float myAxeY = this._baseScale.y * newScale;
        Vector3 newScaleVector = new Vector3(myAxeX, myAxeY, this._baseScale.z);

        this.gameObject.transform.localScale = newScaleVector;
    }

    public Vector3 SkinPosition(SkinType skinType)
    {
        return _skinTransforms[skinType].position;
    }

    public bool IsSkinEquiped(SkinType skinType)
    {
        return this.PetDataController.HasEquipedSkinOfType(skinType);
    }

    public bool IsSkinEquiped(SkinItemInfo skinItem)
    {
        return this.PetDataController.IsSkinEquiped(skinItem.ItemId);
    }

    public float GetAlpha()
    {
        return _gafMovieClip.GetAlpha();
    }

    /// <summary>
    /// Applies alpha to the body and to the first baked clip under each skin bone; bones with no
    /// skin clip are skipped.
    /// </summary>
    public void SetAlpha(float value)
    {
        _gafMovieClip.SetAlpha(value);

        _skinTransforms
            .Select(pair => pair.Value.GetComponentInChildren<GAFBakedMovieClip>())
            .Where(clip => clip != null)
            .ToList()
            .ForEach(clip => clip.SetAlpha(value));
    }

    /// <summary>
    /// Empties the bone before adding the new skin; Destroy is deferred to the end of the frame, so
    /// the old child still exists during this call.
    /// </summary>
    public void SetSkin(SkinItemInfo skinItemInfo)
    {
        var skinType = skinItemInfo.SkinType;
        Transform skinTransform = _skinTransforms[skinType];
        foreach (Transform t in skinTransform)
        {
            Destroy(t.gameObject);    
        }

        GameObject animationSkin = AnimationResourceLibrary.Instance.GetSkinAnimation(skinType, skinItemInfo.SkinName);

        var skinClipGo = (GameObject)Instantiate(animationSkin);
        // Only the skin root gets this object's layer, unlike CreateGaf, which sets every
        // descendant.
        skinClipGo.layer = gameObject.layer;
        skinClipGo.transform.SetParent(skinTransform);
        skinClipGo.transform.localPosition = Vector3.zero;
        skinClipGo.transform.localScale = Vector3.one;

        GAFBakedMovieClip clip = skinClipGo.GetComponent<GAFBakedMovieClip>();
        clip.settings.spriteLayerValue = OrderInLayer;
        clip.settings.spriteLayerName = OrderingLayerName;
        clip.reload();
    }

    public void RemoveSkin(SkinType skinType)
    {
        var skinTransform = _skinTransforms[skinType];
        foreach (Transform t in skinTransform)
        {
            Destroy(t.gameObject);  
        }
    }

    /// <summary>
    /// Rebuilds the bone map from the current clip: each skin type's named child must have a first
    /// child that itself has a child, and that grandchild is the bone; types failing this are
    /// skipped.
    /// </summary>
    public void ResetSkins()
    {
        _skinTransforms.Clear();
        Enum.GetValues(typeof(SkinType)).Cast<SkinType>().ToList().ForEach(skinType =>
        {
            string path = AnimationResourceLibrary.GetClipInstanceNameBySkinType(skinType);
            Transform skinInstance = this._gafMovieClip.transform.Find(path);
            if (skinInstance == null || skinInstance.childCount == 0 || skinInstance.GetChild(0).childCount == 0)
            {
                return;
            }
            Transform skinBone = skinInstance.GetChild(0).GetChild(0);

            if (skinBone == null)
            {
                return;
            }

            _skinTransforms.Add(skinType, skinBone);
        });

        // Re-equips the controller's skins whose ids ItemManager knows, casting each info to
        // SkinItemInfo; unknown ids are ignored.
        this.PetDataController.Skins.Where(skin=>ItemManager.Instance.ItemsInfos.ContainsKey((skin.ItemId)))
            .Select(skin => (SkinItemInfo)ItemManager.Instance.ItemsInfos[skin.ItemId])
            .ToList()
            .ForEach(SetSkin);
    }

    /// <summary>
    /// Returns when disabled, or when the static sequence is already current, so the loop is not
    /// restarted.
    /// </summary>
    public void ResetStaticAnim()
    {
        if (!this.Enabled)
        {
            return;
        }

        if (_currentAnimationSequenceData == _currentStaticSequence)
        {
            return;
        }

        if (_globalStopAnimationCallBack != null)
        {
            _gafMovieClip.on_stop_play -= _globalStopAnimationCallBack;
            _globalStopAnimationCallBack = null;
        }

        // Forced so it also cuts in on a non-looping one-shot; if the current sequence has an end
        // part, PlayAnimLoop plays that first.
        PlayAnimLoop(_currentStaticSequence, true);

        // Playing a new sequence would otherwise leave a frozen pet moving, so frozen mode is
        // applied again.
        if (this.PetDataController.HasState(PetStateEnum.FROZEN))
        {
            SetFrozenMode(true);
        }
    }

    /// <summary>
    /// Freezing stops every coroutine on this component (timed loops, happy effect, evolution
    /// tweens), pauses the clip, and clears Enabled and idle so the timer and static updates skip;
    /// unfreezing does not itself replay the static sequence.
    /// </summary>
    public void SetFrozenMode(bool activate)
    {
        if (activate)
        {
            StopAllCoroutines();
            _gafMovieClip.settings.playAutomatically = false;
            _gafMovieClip.pause();
            this.Enabled = false;
            _idleEnabled = false;
        }
        else
        {
            _gafMovieClip.settings.playAutomatically = true;
            _gafMovieClip.play();
            this.Enabled = true;
            _idleEnabled = true;
        }
    }

    public void SetIdleEnable(bool enable)
    {
        _idleEnabled = enable;
    }

    /// <summary>
    /// Only chooses the static sequence; ResetStaticAnim plays it. Sleeping outranks a forced
    /// sequence, so an angry pet that is asleep still shows sleep, and sleeping turns idle off.
    /// </summary>
    public void UpdateStaticAnim()
    {
        if (!this.Enabled)
        {
            return;
        }

        _idleEnabled = true;

        if (this.PetDataController == null)
        {
            return;
        }

        // order is important.
        if (this.PetDataController.IsSleeping())
        {
            _currentStaticSequence = AnimationSequences.SleepSequence;
            _idleEnabled = false;
        }
        else if (_forcedAnimStatic != null)
        {
            _currentStaticSequence = _forcedAnimStatic;
        }
        else if (this.PetDataController.IsSick())
        {
            _currentStaticSequence = AnimationSequences.IllSequence;
        }
        else if (this.PetDataController.IsStarving())
        {
            _currentStaticSequence = AnimationSequences.HungrySequence;
        }
        else if (this.PetDataController.IsSad())
        {
            _currentStaticSequence = AnimationSequences.SadSequence;
        }
        else if (this.PetDataController.IsTired())
        {
            _currentStaticSequence = AnimationSequences.TiredSequence;
        }
        else
        {
            _currentStaticSequence = AnimationSequences.DefaultSequence;
        }
    }

    /// <summary>
    /// Values 0 to 69 of 0 to 99 return early, so about 30% of the three-second ticks start an idle
    /// animation.
    /// </summary>
    private void UpdateIdleAnim()
    {
        if (!this.Enabled)
        {
            return;
        }

        if (!_idleEnabled)
            return;

        int randomValue = UnityEngine.Random.Range(0, 100);
        if (randomValue < 70)
        {
            return;
        }

        List<AnimationSequenceData> idleAnimationDatas = new List<AnimationSequenceData>
        {
            AnimationSequences.IdleSequence1,
            AnimationSequences.IdleSequence2,
            AnimationSequences.ListenSequence,
            AnimationSequences.TalkSequence,
        };

        if (this.PetDataController == null)
        {
            return;
        }

        // Mood adds extra candidates: a sad and happy pet draws from 8 entries instead of 4.
        if (this.PetDataController.IsTired())
        {
            idleAnimationDatas.Add(AnimationSequences.TiredSequence);
        }
        if (this.PetDataController.IsSad())
        {
            idleAnimationDatas.Add(AnimationSequences.SadSequence);
            idleAnimationDatas.Add(AnimationSequences.CrySequence);
        }
        if (this.PetDataController.IsHappy())
        {
            idleAnimationDatas.Add(AnimationSequences.HappySequence);
            idleAnimationDatas.Add(AnimationSequences.LaughSequence);
        }

        int animIndex = UnityEngine.Random.Range(0, idleAnimationDatas.Count);
        // Float Random.Range is inclusive, so the duration lies in 2 to 5 seconds; the loop runs
        // half a second longer than the happy effect.
        float playDuration = UnityEngine.Random.Range(2.0f, 5.0f);
        if (idleAnimationDatas[animIndex] == AnimationSequences.HappySequence)
        {
           StartCoroutine(PlayHappy(playDuration));
        }

        PlayAnimLoopDuration(idleAnimationDatas[animIndex], playDuration + 0.5f);
    }

    /// <summary>
    /// A non-looping current sequence is left alone unless forced. When the current sequence has an
    /// end part, it plays first and the switch happens in its stop callback; then the start part
    /// plays once and the middle loops.
    /// </summary>
    public void PlayAnimLoop(AnimationSequenceData sequence, bool force = false)
    {
        if (!force && _currentAnimationSequenceData != null && !_currentAnimationSequenceData.Looping)
        {
            return;
        }

        Action playAnim = () =>
        {
            PlayAnim(sequence.StartSequence, GAFWrapMode.Once
                , clip => PlayAnim(sequence.MiddleSequence, GAFWrapMode.Loop));
        };
        if (_currentAnimationSequenceData != null && _currentAnimationSequenceData.EndSequence != null)
        {
            PlayAnim(_currentAnimationSequenceData.EndSequence, GAFWrapMode.Once, clip =>
            {
                // In this branch the current sequence only changes after the end part finishes.
                _currentAnimationSequenceData = sequence;
                if (sequence.StartSequence != null)
                {
                    playAnim();
                }
                else
                {
                    PlayAnim(sequence.MiddleSequence, GAFWrapMode.Loop);
                }
            });
        }
        else
        {
            _currentAnimationSequenceData = sequence;
            if (sequence.StartSequence != null)
            {
                playAnim();
            }
            else
            {
                PlayAnim(sequence.MiddleSequence, GAFWrapMode.Loop);
            }
        }
    }

    /// <summary>
    /// Waits end of anim and then transition to end sequence
    /// </summary>
    public void PlayAnimLoopDuration(AnimationSequenceData sequence, float duration, bool force = false)
    {
        // Same switching as PlayAnimLoop, but after the start part the middle loops for a set time
        // through WaitForAnimDurationThenEndLoop.
        if (!force && _currentAnimationSequenceData != null && !_currentAnimationSequenceData.Looping)
        {
            return;
        }

        // Stops an earlier timed loop so its delayed reset handler is never attached.
        if (_currentAnimationCoroutine != null)
        {
            StopCoroutine(_currentAnimationCoroutine);
            _currentAnimationCoroutine = null;
        }

        Action playAnim = () =>
        {
            PlayAnim(sequence.StartSequence, GAFWrapMode.Once, clip =>
            {
                StartCoroutine(_currentAnimationCoroutine = WaitForAnimDurationThenEndLoop(sequence, duration));
            });
        };

        if (_currentAnimationSequenceData != null && _currentAnimationSequenceData.EndSequence != null)
        {
            PlayAnim(_currentAnimationSequenceData.EndSequence, GAFWrapMode.Once, clip =>
            {
                _currentAnimationSequenceData = sequence;
                if (sequence.StartSequence != null)
                {
                    playAnim();
                }
                else
                {
                    StartCoroutine(_currentAnimationCoroutine = WaitForAnimDurationThenEndLoop(sequence, duration));
                }
            });
        }
        else
        {
            _currentAnimationSequenceData = sequence;
            if (sequence.StartSequence != null)
            {
                playAnim();
            }
            else
            {
                StartCoroutine(_currentAnimationCoroutine = WaitForAnimDurationThenEndLoop(sequence, duration));
            }
        }
    }

    /// <summary>
    /// Plays start and middle once each, then returns to the static sequence and runs the callback.
    /// Here force skips the current end part; no Looping check is made.
    /// </summary>
    public void PlayAnimOneShot(AnimationSequenceData sequence, Action callback = null, bool force = false)
    {
        Action<IGAFMovieClip> onFinish = clip =>
        {
            ResetStaticAnim();
            if (callback != null)
            {
                callback();
            }
        };

        Action playAnim = () =>
        {
            PlayAnim(sequence.StartSequence, GAFWrapMode.Once
               , clip => PlayAnim(sequence.MiddleSequence, GAFWrapMode.Once, onFinish));
        };

        if (!force && _currentAnimationSequenceData != null && _currentAnimationSequenceData.EndSequence != null)
        {
            PlayAnim(_currentAnimationSequenceData.EndSequence, GAFWrapMode.Once, clip1 =>
            {
                _currentAnimationSequenceData = sequence;
                if (sequence.StartSequence != null)
                {
                    playAnim();
                }
                else
                {
                    PlayAnim(sequence.MiddleSequence, GAFWrapMode.Once, onFinish);
                }
            });
        }
        else
        {
            _currentAnimationSequenceData = sequence;
            if (sequence.StartSequence != null)
            {
                playAnim();
            }
            else
            {
                PlayAnim(sequence.MiddleSequence, GAFWrapMode.Once, onFinish);
            }
        }
    }

    /// <summary>
    /// Waiting one frame means that, when started from a stop event, the middle part is set after
    /// that event returns.
    /// </summary>
    private IEnumerator WaitForAnimDurationThenEndLoop(AnimationSequenceData animationSequenceData, float duration)
    {
        yield return null;

        PlayAnim(animationSequenceData.MiddleSequence, GAFWrapMode.Loop);

        yield return new WaitForSeconds(duration);

        if (this._currentStopAnimationCallBack != null)
        {
            _gafMovieClip.on_stop_play -= _currentStopAnimationCallBack;
        }
        if (this._globalStopAnimationCallBack != null)
        {
            _gafMovieClip.on_stop_play += _globalStopAnimationCallBack;
        }

        // Once the duration is over, the next stop of the clip calls ResetStaticAnim, which plays
        // this sequence's end part (if any) before the static loop.
        Action<IGAFMovieClip> resetCallBack = g =>
        {
            ResetStaticAnim();
        };

        this._currentStopAnimationCallBack = resetCallBack;
        _gafMovieClip.on_stop_play += resetCallBack;
    }

    /// <summary>
    /// Does nothing without a clip. The previous stop handler is detached first, so callbacks from
    /// an earlier request cannot fire for this sequence.
    /// </summary>
    private void PlayAnim(string sequenceName, GAFWrapMode wrapMode, Action<IGAFMovieClip> onStop = null)
    {
        if (_gafMovieClip == null)
        {
            return;
        }

        if (_currentStopAnimationCallBack != null)
        {
            _gafMovieClip.on_stop_play -= _currentStopAnimationCallBack;
        }

        _gafMovieClip.settings.wrapMode = wrapMode;
        _gafMovieClip.setSequence(sequenceName, true);

        // Without a new handler the field still names the detached one; detaching it again later
        // does nothing.
        if (onStop == null)
        {
            return;
        }
        _gafMovieClip.on_stop_play += onStop;
        _currentStopAnimationCallBack = onStop;
    }

    /// <summary>
    /// Maps a disease to its effect prefab; -1 or any other value leaves the path empty and nothing
    /// is created. PlaySick(false) destroys the effect held in _sickAnimator.
    /// </summary>
    public void PlaySick(bool sick, int disease = -1)
    {
        if(sick)
        {
            string path = string.Empty;
            switch (disease)
            {
                case (int)DiseaseEnum.CARPOULIA:
                    path = "pet_sick_cough";
                    break;
                case (int)DiseaseEnum.ROUGEOLE:
                    path = "pet_sick_flue";
                    break;
                case (int)DiseaseEnum.VARICELLE:
                    path = "pet_sick_virus";
                    break;
                case (int)DiseaseEnum.AVITAMINOSE:
                    path = "pet_sick_solitary";
                    break;
            }

            if(path.Length == 0)
            {
                return;
            }

            var prefab = Resources.Load(path);
            this._sickAnimator = ((GameObject)Instantiate(prefab)).GetComponent<Animator>();
            this._sickAnimator.transform.SetParent(transform);
            this._sickAnimator.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            this._sickAnimator.transform.localScale = Vector3.one;
            this._sickAnimator.gameObject.SetActive(true);
        }
        else
        {
            if(_sickAnimator == null)
            {
                return; 
            }

            Destroy(this._sickAnimator.gameObject);
        }
    }

    /// <summary>
    /// Shows the happy effect for the given seconds; it is started alongside the happy idle loop.
    /// </summary>
    public IEnumerator PlayHappy(float duration)
    {
        if (this.FxHappy != null)
        {
            this.FxHappy.SetActive(true);
        }

        yield return new WaitForSeconds(duration);

        if (this.FxHappy != null)
        {
            this.FxHappy.SetActive(false);
        }
    }

    /// <summary>
    /// Keeps the loop sound instance so KillEvolutionCharge or OnDestroy can stop it.
    /// </summary>
    public void PlayEvolutionCharge()
    {
        _evolutionSound = AudioManager.Play("event:/GUI/GUI_EvolutionLoop");

        _evolutionChargeFx = Instantiate(FxEvolutionCharge);
        _evolutionChargeFx.transform.SetParent(FxParent.transform);
        _evolutionChargeFx.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        // Inverts this object's world scale: lossyScale (2, 0.5, 1) gives local scale (0.5, 2, 1).
        float x = 1.0f / transform.lossyScale.x;
        float y = 1.0f / transform.lossyScale.y;
        float z = 1.0f / transform.lossyScale.z;
        _evolutionChargeFx.transform.localScale = new Vector3(x, y, z);

        StartCoroutine(PreloadPet());
    }

    /// <summary>
    /// Returns when no next evolution exists; otherwise it waits 0.1 s, then starts the library's
    /// preload of that evolution's animation.
    /// </summary>
    private IEnumerator PreloadPet()
    {
        var evolution = EvolutionManager.Instance.GetNextEvolutionFor(this.PetDataController);
        if (evolution == null)
        {
            yield break;
        }

        yield return new WaitForSeconds(0.1f);

        var type = this.PetDataController.PetType;
        var age = evolution.AgeType;
        var anim = evolution.AnimName;
        StartCoroutine(AnimationResourceLibrary.Instance.PreloadPet(type, age, anim));
    }

    /// <summary>
    /// Plays the end sound, stops the loop sound and removes the charge effect created by
    /// PlayEvolutionCharge.
    /// </summary>
    public void KillEvolutionCharge()
    {
        AudioManager.Play("event:/GUI/GUI_EvolutionEnd");
        AudioManager.Get().StopSnapshot(this._evolutionSound);
        Destroy(_evolutionChargeFx);
    }

    public void PlayBubbles()
    {
        // A playing burst is not restarted.
        if (_soapParticleSystem == null || _soapParticleSystem.isPlaying)
        {
            return;
        }
        _soapParticleSystem.Play();
    }

    public void PlayEvolutionStart()
    {
        StartCoroutine(PlayEvolutionStartEnum());
    }

    /// <summary>
    /// Grows the clip from its current scale to scale times the multiplier along the scale curve
    /// while the color offset rises with progress.
    /// </summary>
    private IEnumerator PlayEvolutionStartEnum()
    {
        float duration = MainScene.Instance.EvolutionDuration;
        var trsf = _gafMovieClip.transform;
        Vector3 startScale = trsf.localScale;
        Vector3 endScale = trsf.localScale * this._evolutionScaleMultiplier;
        trsf.localScale = startScale;
        _gafMovieClip.setColorAndOffset(Color.white, new Vector4(0, 0, 0, 0));

        var wait = new WaitForEndOfFrame();
        float value = 0.0f;
        // The check comes before the step, so the last pass evaluates past 1: duration 2 s at 0.5
        // s per frame gives 0.25, 0.5, 0.75, 1.0, 1.25 and then stops; hence the snap to endScale
        // below.
        while (value <= 1.0f)
        {
            value += Time.deltaTime / duration;
            float ev = _evolutionScaleCurve.Evaluate(value);
            trsf.localScale = Vector3.Lerp(startScale, endScale, ev);
            _gafMovieClip.setColorAndOffset(Color.white, new Vector4(value, value, value, 0));
            yield return wait;
        }
        trsf.localScale = endScale;

        yield return new WaitForEndOfFrame();
    }

    public void PlayEvolutionEnd()
    {
        StartCoroutine(PlayEvolutionEndEnum());
    }

    /// <summary>
    /// Treats the clip's current scale as the final size and starts from it times the multiplier,
    /// so it expects a clip at normal scale, such as a freshly built one.
    /// </summary>
    private IEnumerator PlayEvolutionEndEnum()
    {
        float duration = MainScene.Instance.EvolutionDuration;
        var trsf = _gafMovieClip.transform;
        Vector3 startScale = trsf.localScale * this._evolutionScaleMultiplier;
        Vector3 endScale = trsf.localScale;
        trsf.localScale = startScale;
        _gafMovieClip.setColorAndOffset(Color.white, new Vector4(1, 1, 1, 0));

        var wait = new WaitForEndOfFrame();
        float value = 0.0f;
        while (value <= 1.0f)
        {
            value += Time.deltaTime / duration;
            float scaleEval = _evolutionScaleCurve.Evaluate(value);
            float colorEval = 1.0f - _evolutionColorCurve.Evaluate(value);
            trsf.localScale = Vector3.Lerp(startScale, endScale, scaleEval);
            _gafMovieClip.setColorAndOffset(Color.white, new Vector4(colorEval, colorEval, colorEval, 0));
            yield return wait;
        }
        // Snaps scale and clears the offset, since the last step can land past 1.
        trsf.localScale = endScale;
        _gafMovieClip.setColorAndOffset(Color.white, new Vector4(0, 0, 0, 0));
    }

    /// <summary>
    /// Shows or closes the angry effect, sets or clears angry as the forced static sequence, then
    /// picks and plays the static sequence.
    /// </summary>
    public void PlayAngry(bool enable)
    {
        if (enable)
        {
            _angryAnimator.gameObject.SetActive(true);
        }
        else
        {
            _angryAnimator.SetTrigger("close");
        }

        _forcedAnimStatic = enable ? AnimationSequences.AngrySequence : null;
        UpdateStaticAnim();
        ResetStaticAnim();
    }

    /// <summary>
    /// The slap effect is left to manage its own lifetime; leftToRight mirrors it by turning 180
    /// degrees around y.
    /// </summary>
    public void PlaySlap(bool leftToRight)
    {
        GameObject go = Instantiate(FxSlap) as GameObject;
        go.transform.SetParent(transform);
        go.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        go.transform.localScale = Vector3.one;

        if (leftToRight)
        {
            go.transform.localRotation = Quaternion.Euler(0.0f, 180.0f, 0.0f);
        }
    }

    /// <summary>
    /// Same pattern as PlayAngry with the touch effect and the caress sequence.
    /// </summary>
    public void PlayCaress(bool enable)
    {
        if (enable)
        {
            _touchAnimator.gameObject.SetActive(true);
        }
        else
        {
            _touchAnimator.SetTrigger("close");
        }

        _forcedAnimStatic = enable ? AnimationSequences.CaressSequence : null;
        this._idleEnabled = !enable;
        UpdateStaticAnim();
        ResetStaticAnim();
    }

    /// <summary>
    /// The given sequence becomes the forced static one; the default null clears the override.
    /// </summary>
    public void PlayItemFlying(bool enable, AnimationSequenceData sequenceData = null)
    {
        this._idleEnabled = !enable;
        this._forcedAnimStatic = sequenceData;
        UpdateStaticAnim();
        ResetStaticAnim();
    }
} 
