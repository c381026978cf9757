/*
 * Runs a single pet "desire" bubble: it scores every DesireType from the pet's current stats,
 * picks one at random in proportion to its score, and shows it as a shaking button with an icon.
 * The desire is either Bontarian or Brakmarian, and that choice flips which stats count. Slapping
 * or caressing the pet while the bubble is open adds Kindness or Malice. CheckDesire grants stat
 * bonuses when the player fulfils the desire, and the dialog closes after a timed shake loop or
 * when the pet falls asleep. Freeze keeps a desire in static fields so the next manager instance
 * reopens it in Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One candidate desire. Weight holds its raw score after RecomputeDesires, and
/// OpenDesireManager(bool) then turns it into a running cumulative sum. LinkedItemId is the item,
/// or for Game the mini-game, that fulfils it.
/// </summary>
public class PetDesire
{
    readonly PetDesireManager.DesireType _desireType;
    public float Weight;
    public int LinkedItemId;

    public PetDesire(PetDesireManager.DesireType desireType)
    {
        _desireType = desireType;
    }

    public PetDesireManager.DesireType DesireType => _desireType;
}

public class PetDesireManager : MonoBehaviour
{
    public enum DesireAction
    {
        Slap,
        Caress
    }
    
    public enum DesireOrientation
    {
        Bontarian,
        Brakmarian
    }
    
	public enum DesireType
	{
        Life,
        Heal,
        Game,
		SweetFood,
		Eat,
		Sleep,
		Clean,
		Skins,
		Decorations,
		Backgrounds,
        None
	}

    public bool Openned { get; private set; }
    public Button DesireButton;
    public Image DesireIcon;
    public ParticleSystem DesireParticleSystem;
    public Sprite SleepTexture;
    /// <summary>
    /// Filled in Awake with one entry per DesireType, None included, so RecomputeDesires and
    /// IsADesire can index it without checking for missing keys.
    /// </summary>
    public Dictionary<DesireType, PetDesire> Desires = new Dictionary<DesireType, PetDesire>();
    /// <summary>
    /// Threshold on the stat "holes": a Bontarian desire needs a gap of at least this much, and
    /// most Brakmarian desires need a gap of at most this much.
    /// </summary>
    const float DesireMinStatValue = 10f;
    /// <summary>
    /// Only the desires with a positive weight from the last RecomputeDesires, in dictionary
    /// enumeration order.
    /// </summary>
    List<PetDesire> _sortedDesires;
    Vector3 _basePosition;
    PetDesire _currentDesire;
    /// <summary>
    /// Set from CloseDesireDialog until its coroutine ends, so a second close request during the
    /// shrink animation is ignored.
    /// </summary>
    bool _closing;
    /// <summary>
    /// Static so it outlives this instance; the next instance's Start reopens it and then clears
    /// it.
    /// </summary>
    static PetDesire _freezeDesire;
    static bool _freezeIsBontarian;

    public static PetDesireManager Instance;
    /// <summary>
    /// Reused for every opening through Restart, which is why it is built once with
    /// SetAutoKill(false).
    /// </summary>
    Sequence _desireTween;
    const float BumpDuration = 0.25f;
    const float BumpDelay = 5f;
    bool _isBontarianDesire;
    /// <summary>
    /// Limits caressing to one reward per opening; reset only by OpenDesireManager(bool).
    /// </summary>
    bool _caressDone;
    /// <summary>
    /// Blocks CheckDesire from rewarding the same opening twice; reset by
    /// OpenDesireManager(PetDesire).
    /// </summary>
    bool _completing;

    void Awake()
    {
        // Keeps one manager: a later duplicate destroys itself before it creates its tween or
        // subscribes to the sleep event.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;

        // Shake for BumpDuration, wait BumpDelay, and repeat 4 times, which is about 4 × 5.25 = 21
        // seconds. Completion then closes the dialog as not realized. The sequence is paused at
        // creation and starts from OpenDesireManager.
        _desireTween = DOTween.Sequence().Append(
            DesireButton.GetComponent<RectTransform>().DOShakeAnchorPos(BumpDuration, Vector2.up * 12f, 25, 90f, false))
            .AppendInterval(BumpDelay).SetLoops(4).OnComplete(() => { CloseDesireDialog(false); })
            .SetAutoKill(false).Pause();
        Pet.Instance.OnPetSleepEvent += OnSleep;

        foreach (DesireType desireType in Enum.GetValues(typeof(DesireType)))
        {
            Desires.Add(desireType, new PetDesire(desireType));
        }
    }

    private void OnDestroy()
    {
        Pet.Instance.OnPetSleepEvent -= OnSleep;
    }

    void Start()
    {
        // The base position has to be captured before any opening, because OpenDesireManager
        // offsets from it by the pet's age.
        _basePosition = transform.localPosition;
        gameObject.SetActive(false);
        // Restores a desire that Freeze stored on an earlier instance, keeping its orientation and
        // linked item instead of rolling a new one.
        if (_freezeDesire != null)
        {
            _isBontarianDesire = _freezeIsBontarian;
            OpenDesireManager(_freezeDesire);
            _freezeDesire = null;
        }
    }

    void OnSleep(bool sleep)
    {
        // A sleeping pet drops any open desire as not realized.
        if (sleep) CloseDesireDialog(false);
    }

    public void CloseDesireDialog(bool realized)
    {
        // Ignores repeat calls while already closing or already closed; this also absorbs the
        // tween's OnComplete firing after a realized close.
        if (_closing || !Openned) return;
        _closing = true;
        DesireButton.interactable = false;
        DataAnalyzeManager.Instance.Send(new PetWish
        {
            Category = _currentDesire.DesireType.ToString(),
            Item = _currentDesire.LinkedItemId,
            Orientation = ((DesireOrientation)(_isBontarianDesire ? 0 : 1)).ToString(),
            Realized = realized
        });
        StartCoroutine(CloseDesireDialogInternal());
    }

    public void Freeze(int desireItemId)
    {
        // Only freezes when the given item matches the desire currently held, and does nothing if
        // no desire has been opened yet.
        if (_currentDesire == null || _currentDesire.LinkedItemId != desireItemId) return;
        _freezeDesire = _currentDesire;
        _freezeIsBontarian = _isBontarianDesire;
    }

    public void OnPetSlap()
    {
        if (!Openned) return;
        // Slapping rewards the opposite trait of the desire's orientation: for Bontarian it adds
        // Malice, for Brakmarian it adds Kindness. The dialog then always closes unrealized.
        if (_isBontarianDesire)
        {
            AchievementManager.Instance.SetAchievementValue(AchievementEvent.EducateSlappingBonta, 1);
            GameHandler.Instance.PetDataController.Malice += 5f;
            DataAnalyzeManager.Instance.Send(new PetWishCare
            {
                Category = _currentDesire.DesireType.ToString(),
                Item = _currentDesire.LinkedItemId,
                Orientation = DesireOrientation.Bontarian.ToString(),
                Action = DesireAction.Slap.ToString()
            });
        }
        else
        {
            AchievementManager.Instance.SetAchievementValue(AchievementEvent.EducateSlappingBrakmarian, 1);
            GameHandler.Instance.PetDataController.Kindness += 5f;
            DataAnalyzeManager.Instance.Send(new PetWishCare
            {
                Category = _currentDesire.DesireType.ToString(),
                Item = _currentDesire.LinkedItemId,
                Orientation = DesireOrientation.Brakmarian.ToString(),
                Action = DesireAction.Slap.ToString()
            });
        }
        
        CloseDesireDialog(false);
    }

    public void OnPetCaress()
    {
        // Caressing grants its +5 once per opening and, unlike slapping, leaves the dialog open.
        if (!Openned || _caressDone) return;

        // Caressing mirrors slapping: for Bontarian it adds Kindness, for Brakmarian it adds
        // Malice.
        if (_isBontarianDesire)
        {
            AchievementManager.Instance.SetAchievementValue(AchievementEvent.EducateCarressingBonta, 1);
            GameHandler.Instance.PetDataController.Kindness += 5f;
            DataAnalyzeManager.Instance.Send(new PetWishCare
            {
                Category = _currentDesire.DesireType.ToString(),
                Item = _currentDesire.LinkedItemId,
                Orientation = DesireOrientation.Bontarian.ToString(),
                Action = DesireAction.Caress.ToString()
            });
        }
        else
        {
            AchievementManager.Instance.SetAchievementValue(AchievementEvent.EducateCarressingBrakmarian, 1);
            GameHandler.Instance.PetDataController.Malice += 5f;
            DataAnalyzeManager.Instance.Send(new PetWishCare
            {
                Category = _currentDesire.DesireType.ToString(),
                Item = _currentDesire.LinkedItemId,
                Orientation = DesireOrientation.Brakmarian.ToString(),
                Action = DesireAction.Caress.ToString()
            });
        }

        _caressDone = true;
    }

    IEnumerator CloseDesireDialogInternal()
    {
        DesireButton.transform.parent.DOScale(Vector3.zero, BumpDuration);
        // Waits slightly longer than the shrink tween so the bubble is fully scaled down before
        // the object is deactivated.
        yield return new WaitForSeconds(BumpDuration + .03f);
        Openned = false;
        _closing = false;
        DesireButton.interactable = true;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Resets every weight to 0 and then scores each type. A `continue` inside the switch skips to
    /// the next type and leaves that weight at 0, which is how unmet conditions or a missing item
    /// exclude a desire. With setItem false it does no item lookups and no random picks, and only
    /// scores the types.
    /// </summary>
    void RecomputeDesires(bool bontarianDesire, bool setItem = true)
    {
        var petDataController = GameHandler.Instance.PetDataController;
        var evolutionType = petDataController.CurrentLocalEvolution.EvolutionType;

        foreach (DesireType desireType in Enum.GetValues(typeof(DesireType)))
        {
            Desires[desireType].Weight = 0;
        }
        
        foreach (DesireType desireType in Enum.GetValues(typeof(DesireType)))
        {
            switch (desireType)
            {
                case DesireType.Life:
                {
                    float healthHole = PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE - petDataController.Health;
                    // Since && binds tighter than ||, a Bontarian desire needs health to be at
                    // least DesireMinStatValue below the max, and a Brakmarian desire needs health
                    // at or above the max.
                    if (bontarianDesire && healthHole < DesireMinStatValue || !bontarianDesire && healthHole > 0) continue;
                    // For Brakmarian the value becomes the max minus the hole, which is the health
                    // itself. Example with a max of 100: health 60 gives a hole of 40, so a
                    // Bontarian weight of .025 × 40 = 1.0. Full health gives 100, so a Brakmarian
                    // weight of .001 × 100 = 0.1.
                    healthHole = !bontarianDesire ? PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE - healthHole : healthHole;
                    if (setItem)
                    {
                        var item = ItemManager.Instance.GetRandomItemForLife(healthHole);
                        if (item == null) continue;
                        Desires[desireType].LinkedItemId = item.ItemId;
                    }
                    
                    Desires[desireType].Weight += (!bontarianDesire ? .001f : .025f) * healthHole;

                    break;
                }
                case DesireType.Heal:
                {
                    // Bontarian applies only while the pet is sick, Brakmarian only while it is
                    // healthy. The base weight is 1, minus .1 for a Dirty evolution.
                    if (petDataController.IsSick() == bontarianDesire)
                    {
                        if (setItem)
                        {
                            var item = ItemManager.Instance.GetTreatmentForDisease(petDataController.GetSickStateId());
                            if (item == null) continue;
                            Desires[desireType].LinkedItemId = item.ItemId;
                        }

                        Desires[desireType].Weight++;
                        if (evolutionType == EvolutionType.Dirty) Desires[desireType].Weight -= .1f;
                    }

                    break;
                }
                case DesireType.SweetFood:
                {
                    float happinessHole = PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE - petDataController.Happiness;
                    // Same gate as Eat and Sleep: Bontarian needs a happiness gap of at least 10,
                    // Brakmarian a gap of at most 10. For Brakmarian the value becomes happiness
                    // itself.
                    if (bontarianDesire && happinessHole < DesireMinStatValue || !bontarianDesire && happinessHole > DesireMinStatValue) continue;
                    happinessHole = !bontarianDesire ? PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE - happinessHole : happinessHole;
                    if (setItem)
                    {
                        var item = ItemManager.Instance.GetRandomItemForHappiness(happinessHole);
                        if (item == null) continue;
                        Desires[desireType].LinkedItemId = item.ItemId;
                    }
                    
                    // Both branches of the ternary use .001, so orientation only matters through
                    // the flat +.2 added below for Brakmarian.
                    Desires[desireType].Weight += (!bontarianDesire ? .001f : .001f) * happinessHole;
                    if (petDataController.HasState(PetState.RefusingFood)) Desires[desireType].Weight += .5f;
                    if (!bontarianDesire) Desires[desireType].Weight += .2f;
                    if (evolutionType == EvolutionType.Fat && desireType == DesireType.SweetFood) Desires[desireType].Weight += .2f;
                    break;
                }
                case DesireType.Game:
                {
                    float happinessHole = PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE - petDataController.Happiness;
                    if (bontarianDesire && happinessHole < DesireMinStatValue || !bontarianDesire && happinessHole > DesireMinStatValue) continue;
                    happinessHole = !bontarianDesire ? PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE - happinessHole : happinessHole;
                    if (setItem)
                    {
                        // Unlike the item cases, there is no null check, so a Game desire is never
                        // dropped for lack of a mini-game.
                        Desires[desireType].LinkedItemId = MiniGameLibrary.Instance.GetRandomMiniGameId();
                    }
                    
                    Desires[desireType].Weight += (!bontarianDesire ? .001f : .001f) * happinessHole;
                    if (petDataController.HasState(PetState.RefusingFood)) Desires[desireType].Weight += .1f;
                    if (petDataController.IsTired())
                    {
                        if (bontarianDesire) Desires[desireType].Weight -= .1f;
                    }
                    // Low gold raises the wish to play. Example: 40 gold adds .001 × 60 = .06.
                    if (User.Instance.Gold < 100 && desireType == DesireType.Game) Desires[desireType].Weight += .001f * (100 - User.Instance.Gold);
                    // A non-Fat pet heavier than 50 gets .002 × weight; at 60 that is +.12. The
                    // penalties here can push the total to zero or below, and such a desire is
                    // then filtered out.
                    if (evolutionType != EvolutionType.Fat && petDataController.Weight > 50f) Desires[desireType].Weight += .002f * petDataController.Weight;
                    if (evolutionType == EvolutionType.Fat) Desires[desireType].Weight -= .1f;

                    break;
                }
                case DesireType.Eat:
                {
                    float hungerHole = PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE - petDataController.Hungriness;
                    if (bontarianDesire && hungerHole < DesireMinStatValue || !bontarianDesire && hungerHole > DesireMinStatValue) continue;
                    hungerHole = !bontarianDesire ? PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE - hungerHole : hungerHole;
                    if (setItem)
                    {
                        var item = ItemManager.Instance.GetRandomItemForHungriness(hungerHole);
                        if (item == null) continue;
                        Desires[desireType].LinkedItemId = item.ItemId;
                    }
                    
                    if (petDataController.IsStarving())
                    {
                        // A starving pet adds .4 only to Bontarian food desires, and that bonus
                        // comes on top of the hole-based weight.
                        if (bontarianDesire) Desires[desireType].Weight += .4f;
                    }
                    
                    Desires[desireType].Weight += (!bontarianDesire ? .001f : .001f) * hungerHole;

                    if (evolutionType == EvolutionType.Fat) Desires[desireType].Weight += .2f;
                    if (evolutionType == EvolutionType.Gorgeous) Desires[desireType].Weight -= .2f;
                    break;
                }
                case DesireType.Sleep:
                {
                    // Never offered while the pet is already asleep. Sleep links no item, so its
                    // LinkedItemId keeps its default, and the dialog relies on SleepTexture and
                    // MakePetSleep instead.
                    if (petDataController.HasState(PetState.Sleeping)) continue;
                    float energyHole = PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE - petDataController.Energy;
                    if (bontarianDesire && energyHole < DesireMinStatValue || !bontarianDesire && energyHole > DesireMinStatValue) continue;
                    energyHole = !bontarianDesire ? PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE - energyHole : energyHole;
                    Desires[desireType].Weight += (!bontarianDesire ? .001f : .001f) * energyHole;
                    if (petDataController.IsTired())
                    {
                        if (bontarianDesire) Desires[desireType].Weight += .3f;
                    }
                    break;
                }
                case DesireType.Clean:
{
                    // Dirtiness is used directly rather than as a gap to the max: Bontarian needs
                    // dirtiness of at least 10, Brakmarian at most 10. For Brakmarian the weight
                    // uses the max minus dirtiness.
                    if (bontarianDesire && petDataController.Dirtiness < DesireMinStatValue || !bontarianDesire && petDataController.Dirtiness > DesireMinStatValue) continue;
                    float dirtyHole = !bontarianDesire ? PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE - petDataController.Dirtiness : petDataController.Dirtiness;
                    if (setItem)
                    {
                        var item = ItemManager.Instance.GetRandomItemForDirtiness(dirtyHole);
                        if (item == null) continue;
                        Desires[desireType].LinkedItemId = item.ItemId;
                    }
                    
                    Desires[desireType].Weight += dirtyHole * (!bontarianDesire ? .001f : .001f);
                    if (evolutionType == EvolutionType.Gorgeous) Desires[desireType].Weight += .1f;
                    if (evolutionType == EvolutionType.Dirty) Desires[desireType].Weight -= .1f;
                    break;
                }
                case DesireType.Backgrounds:
                {
                    if (setItem)
                    {
                        var item = ItemManager.Instance.GetRandomBackground();
                        if (item == null) continue;
                        Desires[desireType].LinkedItemId = item.ItemId;
                    }
                    
                    // Cosmetic desires have no stat gate, so whenever an item exists they get a
                    // small flat .05, raised by .2 for a Gorgeous evolution.
                    Desires[desireType].Weight += .05f;
                    if (evolutionType == EvolutionType.Gorgeous) Desires[desireType].Weight += .2f;
                    break;
                }
                case DesireType.Decorations:
                {
                    if (setItem)
                    {
                        List<DecorationType> decorationTypes = new List<DecorationType>();
                        
                        foreach ( DecorationType decorationType in Enum.GetValues(typeof(DecorationType)))
                        {
                            decorationTypes.Add(decorationType);
                        }
                        
                        // When exactly one of the two decoration slots is filled, the matching
                        // type is removed from the random choice: TOP when only the top is
                        // present, FLOOR when only the bottom is present.
                        if (!petDataController.HasBottomDecoration() && petDataController.HasTopDecoration()) decorationTypes.Remove(DecorationType.TOP);
                        else if (petDataController.HasBottomDecoration() && !petDataController.HasTopDecoration()) decorationTypes.Remove(DecorationType.FLOOR);
                        
                        var item = ItemManager.Instance.GetRandomDecoration(decorationTypes[UnityEngine.Random.Range(0, decorationTypes.Count)]);
                        if (item == null) continue;
                        Desires[desireType].LinkedItemId = item.ItemId;
                    }

                    Desires[desireType].Weight += .05f;
                    if (evolutionType == EvolutionType.Gorgeous) Desires[desireType].Weight += .2f;
                    break;
                }
                case DesireType.Skins:
                {
                    if (setItem)
                    {
                        List<SkinType> skins = new List<SkinType>();

                        foreach (SkinType skinType in Enum.GetValues(typeof(SkinType)))
                        {
                            skins.Add(skinType);
                        }

                        var item = ItemManager.Instance.GetRandomSkin(skins[UnityEngine.Random.Range(0, skins.Count)]);
                        
                        if (item == null) continue;
                        Desires[desireType].LinkedItemId = item.ItemId;
                    }
                    
                    Desires[desireType].Weight += .05f;
                    if (evolutionType == EvolutionType.Gorgeous) Desires[desireType].Weight += .2f;
                    break;
                }
            }
        }
        
        
        
        // Keeps only the positive scores, so zeroed, skipped or penalised-below-zero types are
        // never chosen.
        var sortedDesires = Desires.ToList().ConvertAll(p => p.Value);
        sortedDesires = sortedDesires.Where(p => p.Weight > 0).ToList();
        _sortedDesires = sortedDesires;
    }

    public void OpenDesireManager(bool isBontarianDesire)
    {
        // One desire at a time; a call while open does nothing, not even a recompute.
        if (Openned) return;
        _caressDone = false;
        _isBontarianDesire = isBontarianDesire;
        RecomputeDesires(_isBontarianDesire);

        // With nothing scoring above zero, the dialog simply stays closed.
        if (_sortedDesires.Count == 0) return;
        
        float total = 0f;
        // Rewrites each Weight as a running total. Example: .2, .5 and .3 become .2, .7 and 1.0
        // with total 1.0.
        _sortedDesires.ForEach(d => d.Weight = total += d.Weight);
        
        float roll = UnityEngine.Random.Range(0f, total);
        // With a roll of .6 the first total at or above it is .7, so the second desire is picked.
        // Using <= lets a roll equal to the total still match the last entry.
        var sortedDesire = _sortedDesires.First(d => roll <= d.Weight);

        OpenDesireManager(sortedDesire);
    }

    public void OpenDesireManager(PetDesire desire)
    {
        Openned = true;
        _completing = false;
        _currentDesire = desire;
        gameObject.SetActive(true);
        // The bubble is shifted by the age scale minus the baby scale. A difference of 1 moves it
        // 250 units up and 50 right, and a baby keeps the base position.
        var ageRange = GameHandler.Instance.PetDataController.CurrentLocalEvolution.GetAge().Scale - Ages.Baby.Scale;
        transform.localPosition = _basePosition + 250f * Vector3.up * ageRange + 50f * Vector3.right * ageRange;
        // Restarting the sequence also restarts the roughly 21-second auto-close countdown for the
        // new opening.
        _desireTween.Restart();
        StartCoroutine(DesireDialogAnimOpen(desire));
    }

    void DesirTuto2()
    {
        User.Instance.ShowTutorial(10,59, () => {User.Instance.UnlockTuto(3);});
    }

    private IEnumerator DesireDialogAnimOpen(PetDesire desire)
    {
        DesireButton.transform.parent.localScale = Vector3.zero;
        // The first step's callback, DesirTuto2, chains the next tutorial step and unlocks a
        // further one once it completes.
        if (!User.Instance.IsTutorialDone(10)) User.Instance.ShowTutorial(10,58, DesirTuto2, GameHandler.Instance.PetDataController.Name);

        var sortedDesire = desire;

        Sprite sprite;
        // The icon source depends on the type: Sleep uses a fixed sprite, Game the mini-game logo,
        // and all others the linked item's icon.
        if (sortedDesire.DesireType == DesireType.Sleep)
        {
            sprite = SleepTexture;
        }
        else if (sortedDesire.DesireType == DesireType.Game)
        {
            sprite = MiniGameLibrary.Instance.GetMiniGameView(sortedDesire.LinkedItemId).LogoTexture;
        }
        else
        {
            sprite = ItemManager.Instance.ItemsInfos[sortedDesire.LinkedItemId].Icon;
        }

        DesireIcon.sprite = sprite;
        const float timer = BumpDuration;
        // The bubble grows back from the zero scale set above with an elastic overshoot, taking as
        // long as one shake.
        DesireButton.transform.parent.DOScale(Vector3.one, timer).SetEase(Ease.OutElastic, 1f, .6f);
        yield return new WaitForSeconds(timer);
    }

    public void OpenDesireLink()
    {
        // Routes the player to whatever fulfils the current desire. None has no case, so it does
        // nothing.
        switch (_currentDesire.DesireType)
        {
            case DesireType.Game:
                Pet.Instance.PlayWithoutAngrinessCheck();
                break;
            case DesireType.Life:
            case DesireType.Heal:
            case DesireType.SweetFood:
            case DesireType.Eat:
            case DesireType.Clean:
            case DesireType.Skins:
            case DesireType.Decorations:
            case DesireType.Backgrounds:
            {
                var itemInfo = ItemManager.Instance.ItemsInfos[_currentDesire.LinkedItemId];
                Pet.Instance.InGameUiController.Menu.JumpTo(itemInfo);
                break;
            }
            case DesireType.Sleep:
                Pet.Instance.MakePetSleep();
                break;
        }
    }

    public void CheckDesire(PetDataController petDataController, DesireType desireType, int linkedItemid = -1)
    {
        // Rewards only the desire currently shown, and only once. linkedItemid -1 matches any item
        // of the right type.
        if (_completing || !IsActualDesire(desireType, linkedItemid)) return;
        _completing = true;
        
        if(petDataController.HasState(PetState.RefusingFood)) petDataController.RemoveState(PetState.RefusingFood);
        
        var petSettings = PetSettingsHandler.Instance.PetSettings;
        petDataController.Happiness += petSettings.HAPPINESS_DESIRE_BONUS;

        // Cosmetic desires always grant Beauty. Every other type grants Kindness for a Bontarian
        // desire and Malice for a Brakmarian one.
        if (desireType == DesireType.Backgrounds || desireType == DesireType.Decorations || desireType == DesireType.Skins)
        {
            petDataController.Beauty += petSettings.BEAUTY_DESIRE_BONUS;
        }
        else if (_isBontarianDesire)
        {
            petDataController.Kindness += petSettings.KINDNESS_AND_MALICE_DESIRE_BONUS;
        }
        else
        {
            petDataController.Malice += petSettings.KINDNESS_AND_MALICE_DESIRE_BONUS;
        }
        StartCoroutine(DesireCompleteFeedback());
    }

    IEnumerator DesireCompleteFeedback()
    {
        DesireButton.interactable = false;
        Pet.Instance.PetAnimationHandler.PlayAnimOneShot(AnimationSequences.WinSequence);
        DesireButton.transform.DOShakeScale(BumpDuration, 1f, 20, 90f);
        DesireParticleSystem.Play();
        // Closing waits for the particle system's configured duration, so the celebration finishes
        // before the dialog shrinks and is reported as realized.
        yield return new WaitForSeconds(DesireParticleSystem.main.duration);
        CloseDesireDialog(true);
    }
    
    bool IsActualDesire(DesireType desireType, int linkedItemid = -1)
    {
        // Nothing counts as the actual desire while closing or closed, so late completions after
        // the timeout are ignored.
        if (_closing || !Openned) return false;
        return _currentDesire.DesireType == desireType && (linkedItemid == -1 || linkedItemid == _currentDesire.LinkedItemId);
    }

    public bool IsADesire(DesireType desireType, bool bontarianDesire)
    {
        // Scoring without item selection overwrites the shared Desires weights and _sortedDesires,
        // but it leaves _currentDesire untouched.
        RecomputeDesires(bontarianDesire, false);
        return Desires[desireType].Weight > 0;
    }

    public int GetCurrentDesireId()
    {
        // _currentDesire is not cleared on close, so after the first opening this returns the last
        // desire's item even when the dialog is closed.
        if (_currentDesire == null) return -1;
        return _currentDesire.LinkedItemId;
    }
}
