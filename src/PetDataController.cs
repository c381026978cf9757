/*
 * Wraps one persisted PetData record and is the only shown path by which its fields are read or
 * changed. Gauge setters (Evolution, Health, Hungriness, Happiness, Energy) clamp to
 * 0..DEFAULT_MAX_VALUE and raise a per-stat event. The Kindness, Malice, Dirtiness, Weight and
 * Beauty setters first enlarge positive changes with item bonuses through MitigateWith. Per-tick
 * Update methods drain or refill gauges from elapsed seconds, using per-point delays from the
 * current LocalEvolution that sickness states halve or double. Random checks decide illness,
 * defecation, anger and desires, several of them weighted by GetEvolutionRates. PetData must be
 * assigned before any member is used, and every tuning value comes from the PetSettingsHandler
 * singleton.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public class PetDataController
{
    // Status

    private const int SadMinCap = 10;

    private const int HappyMaxCap = 90;

    private const int HungryMinCap = 10;

    private const int WellFeedMaxCap = 90;

    private const int TiredMinCap = 10;

    private const int WellRestedMaxCap = 90;

    /// <summary>
    /// temps qui s'écoule tous les x secondes
    /// </summary>
    public const int TimeScale = 1;

    /// <summary>
    /// Divisor used by Age to turn scaled seconds into whole days.
    /// </summary>
    public const int SecondsInADay = 86400;
    // ------------------------------------
    // Content a.k.a PetData
    // --------------------------------------

    public PetData PetData { get; set; }

    public string Uid
    {
        get { return this.PetData.Uid; }
    }

    public float Evolution
    {
        get
        {
            return this.PetData.Evolution;
        }
        set
        {
            // The delta is taken before clamping, so listeners receive the requested change, not
            // the applied one. For example, with a max of 100, Evolution 95 set to 110 stores 100
            // but reports +15.
            float delta = value - this.PetData.Evolution;
            this.PetData.Evolution = ClampValue(value);

            if (OnEvolutionUpdate != null)
            {
                OnEvolutionUpdate(this, delta);
            }
        }
    }

    public float Health
    {
        get
        {
            return this.PetData.Health;
        }
        set
        {
            // As with Evolution, the reported delta ignores clamping. A health of 2 set to -5
            // stores 0 and reports -7.
            float delta = value - this.PetData.Health;
            this.PetData.Health = ClampValue(value);

            if (OnHealthUpdate != null)
            {
                OnHealthUpdate(this, delta);
            }
        }
    }

    public float Hungriness
    {
        get
        {
            return this.PetData.Hungriness;
        }
        set
        {
            float delta = value - this.PetData.Hungriness;
            this.PetData.Hungriness = ClampValue(value);

            if (OnHungrinessUpdate != null)
            {
                OnHungrinessUpdate(this, delta);
            }
        }
    }

    public float Happiness
    {

        get
        {
            return this.PetData.Happiness;
        }
        set
        {
            float delta = value - this.PetData.Happiness;
            this.PetData.Happiness = ClampValue(value);

            if (OnHappinessUpdate != null)
            {
                OnHappinessUpdate(this, delta);
            }
        }
    }

    public float Energy
    {
        get
        {
            return this.PetData.Energy;
        }

        set
        {
            float delta = value - this.PetData.Energy;
            this.PetData.Energy = ClampValue(value);

            if (OnEnergyUpdate != null)
            {
                OnEnergyUpdate(this, delta);
            }
        }
    }

    /// <summary>
    /// Get age in seconds (In local time)
    /// Age = (System time - StartDate) * time scale
    /// </summary>
    /// <returns></returns>
    public float GetTime()
    {
        // Uses the local clock, so a change to the device time shifts the age. With TimeScale 1, a
        // pet started 90 seconds ago gives 90.
        return (float)(DateTime.Now - StartDate).TotalSeconds * PetDataController.TimeScale;
    }

    public int Age
    {
        // Truncates to whole days. For example, 200000 s / 86400 = 2.31 gives 2. This value is
        // separate from PetData.Age, which CurrentLocalEvolution uses.
        get { return (int)(GetTime() / PetDataController.SecondsInADay); }
    }
    /// <summary>
    /// method to retrieve time formatted as String. 
    /// </summary>
    /// <returns></returns>
    public string GetFormatedTime()
    {
        float time = GetTime();

        // The cast applies to time before the division. Hours are not wrapped at 24 and are only
        // padded below 10, so 100 hours or more prints three digits.
        int hours = (int)time / 3600;
        time = time % 3600;
        int minutes = (int)time / 60;
        time = time % 60;

        string hour = ((hours > 9) ? string.Empty : "0") + hours;
        string minute = ((minutes > 9) ? string.Empty : "0") + minutes;
        // Worked case: 3725.4 s gives 1 hour, leaving 125.4; then 2 minutes, leaving 5.4; the
        // result is "01 : 02 : 05".
        string second = ((time > 9) ? string.Empty : "0") + ((int)time);

        return hour + " : " + minute + " : " + second;
    }

    public TimeSpan GetTimeOfTheDay()
    {
        return DateTime.Now.TimeOfDay;
    }

    public static EvolutionType GetEvolutionTypeFromStat(ItemStatType itemStatType)
    {
        // These pairs match the stat/evolution pairs that the tendency setters pass to
        // MitigateWith. Any other stat maps to None.
        switch (itemStatType)
        {
            case ItemStatType.BeautyBonus:
                return EvolutionType.Gorgeous;
            case ItemStatType.DirtinessBonus:
                return EvolutionType.Dirty;
            case ItemStatType.KindnessBonus:
                return EvolutionType.Reflection;
            case ItemStatType.MaliceBonus:
                return EvolutionType.Evil;
            case ItemStatType.MeasuredBonus:
                return EvolutionType.Normal;
            case ItemStatType.WeightBonus:
                return EvolutionType.Fat;
            default:
                return EvolutionType.None;
        }
    }

    private float GetRealMaxForStat(ItemStatType stat)
    {
        int baseMax = PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE;
        // GetItemBonusCount is capped at 1, so the result lies between baseMax and 2 * baseMax.
        // For example, base 100 with bonus 0.3 gives 130.
        return (float)(baseMax + baseMax * GetItemBonusCount(stat));
    }

    // Tendencies

   
    public float Kindness
    {
        get
        {
            return this.PetData.Kindness;
        }

        set
        {
            float old = this.PetData.Kindness;
            // Only increases are enlarged by MitigateWith. The result is floored at 0 but has no
            // upper cap, unlike the clamped gauges. The event reports the change actually stored.
            this.PetData.Kindness = Mathf.Max(0, old + MitigateWith(value - old, ItemStatType.KindnessBonus, EvolutionType.Reflection));

            if (OnKindnessUpdate != null)
            {
                OnKindnessUpdate(this, this.PetData.Kindness - old);
            }
        }
    }

    public float Malice
    {
        get
        {
            return this.PetData.Malice;
        }

        set
        {
            float old = this.PetData.Malice;
            this.PetData.Malice = Mathf.Max(0, old + MitigateWith(value - old, ItemStatType.MaliceBonus, EvolutionType.Evil));

            if (OnMaliceUpdate != null)
            {
                OnMaliceUpdate(this, this.PetData.Malice - old);
            }
        }
    }

    public float Dirtiness
    {
        get
        {
            return this.PetData.Dirtiness;
        }

        set
        {
            float old = this.PetData.Dirtiness;
            // Unlike Kindness, Malice and Beauty, Dirtiness is also capped at DEFAULT_MAX_VALUE
            // after the bonus is applied.
            this.PetData.Dirtiness = ClampValue(old + MitigateWith(value - old, ItemStatType.DirtinessBonus, EvolutionType.Dirty));

            if (OnDirtinessUpdate != null)
            {
                OnDirtinessUpdate(this, this.PetData.Dirtiness - old);
            }
        }
    }

    public float DirtinessTendency
    {
        get
        {
            return this.PetData.DirtinessTendency;
        }

        set
        {
            float old = this.PetData.DirtinessTendency;

            // Tendencies take the new value as given, with no item bonus, and are only floored at
            // 0.
            this.PetData.DirtinessTendency = Mathf.Max(0, value);

            if (OnDirtinessTendencyUpdate != null)
            {
                OnDirtinessTendencyUpdate(this, this.PetData.DirtinessTendency - old);
            }
        }
    }

    public float WeightTendency
    {
        get
        {
            return this.PetData.WeightTendency;
        }

        set
        {
            float old = this.PetData.WeightTendency;
            this.PetData.WeightTendency = Mathf.Max(0, value);

            if (OnWeightTendencyUpdate != null)
            {
                OnWeightTendencyUpdate(this, this.PetData.WeightTendency - old);
            }
        }
    }

    public int PooCount
    {
        get
        {
            // Derived from the list length, so adding to PooPositions (as DoDefecate does) is what
            // raises the count.
            return this.PetData.PooPositions.Count;
        }
    }

    public List<SerializableVector3> PooPositions
    {
        get
        {
            return this.PetData.PooPositions;
        }
        set
        {
            this.PetData.PooPositions = value;
        }
    }

    public List<SerializableSkin> Skins
    {
        get
        {
            return this.PetData.Skins;
        }
        set
        {
            this.PetData.Skins = value;
        }
    }

    public LocalEvolution CurrentLocalEvolution
    {
        get
        {
            // Looked up again on every access. Each Total*Delay, illness and weight computation
            // therefore follows the pet's current age and evolution type without caching.
            return EvolutionManager.Instance.GetEvolution(this.PetData.Age, this.PetData.EvolutionTypeId);
        }
    }

    public PetType PetType
    {
        get
        {
            return PetTypeManager.Instance.GetDrarovioType(this.PetData.DrarovioTypeId);
        }
    }

    public string Name
    {
        get
        {
            return this.PetData.Name;
        }

        set
        {
            this.PetData.Name = value;
        }
    }

    public int DrarovioTypeId
    {
        get
        {
            return this.PetData.DrarovioTypeId;
        }

        set
        {
            this.PetData.DrarovioTypeId = value;
        }
    }

    public DateTime StartDate
    {
        get
        {
            return this.PetData.StartDate;
        }
    }

    public DateTime SaveDate
    {
        get
        {
            return this.PetData.SaveDate;
        }
    }

    public float Weight
    {
        get
        {
            return this.PetData.Weight;
        }

        set
        {
            float old = PetData.Weight;
            // Same enlargement as Dirtiness, clamped to 0..DEFAULT_MAX_VALUE. GetDisplayedWeight
            // relies on this range.
            this.PetData.Weight = ClampValue(old + MitigateWith(value - old, ItemStatType.WeightBonus, EvolutionType.Fat));

            if (OnWeightUpdate != null)
            {
                OnWeightUpdate(this, this.PetData.Weight - old);
            }
        }
    }

    public float Beauty
    {
        get
        {
            return this.PetData.Beauty;
        }

        set
        {
            float old = this.PetData.Beauty;
            this.PetData.Beauty = Mathf.Max(0, old + MitigateWith(value - old, ItemStatType.BeautyBonus, EvolutionType.Gorgeous));

            if (OnBeautyUpdate != null)
            {
                OnBeautyUpdate(this, this.PetData.Beauty - old);
            }
        }
    }

    public DateTime LastGiftDate
    {
        get
        {
            return this.PetData.LastGiftDate;
        }

        set
        {
            this.PetData.LastGiftDate = value;
        }
    }

    public int ConsecutifGift
    {
        get
        {
            return this.PetData.ConsecutivDays;
        }

        set
        {
            // Stored streak is kept within 0..4. For example, 6 becomes 4 and -1 becomes 0.
            this.PetData.ConsecutivDays = Mathf.Clamp(value, 0, 4);
        }
    }

    public List<int> States
    {
        // Reading is private, so other code has to go through HasState, AddState and RemoveState,
        // which keep the list free of duplicates and raise the state events.
        private get
        {
            return this.PetData.States;
        }

        set
        {
            this.PetData.States = value;
        }
    }

    public List<PetRefusal> Refusals
    {
        get
        {
            return this.PetData.Refusals;
        }

        set
        {
            this.PetData.Refusals = value;
        }
    }


    /// <summary>
    /// Get the refusal saved for a given desire
    /// </summary>
    /// <param name="desireType">Desired type</param>
    /// <returns>The refusal or null if not found</returns>
    public PetRefusal GetActiveRefusal(PetDesireManager.DesireType desireType)
    {
        // Returns the first refusal whose type matches, in list order. Refusals must be non-null.
        foreach (PetRefusal refusal in Refusals)
        {
            // If the refusal type is the desire type ...
            if (refusal.DesireType == desireType)
            {
                return refusal;
            }
        }
        return null;
    }

    /// <summary>
    /// Add an active refusal
    /// </summary>
    /// <param name="isBontarian">Given by a bontarian pet ?</param>
    /// <param name="date">Date of the refusal</param>
    /// <param name="desireType">Refused desire type</param>
    public void AddActiveRefusal(bool isBontarian, long date, PetDesireManager.DesireType desireType)
    {
        Refusals.Add(new PetRefusal { Bontarian = isBontarian, Date = date, DesireType = desireType });
    }

    /// <summary>
    /// REmove all refusals annulated by time
    /// </summary>
    /// <param name="currentDate">Date of the day</param>
    public void CheckRefusalsDate(float currentDate)
    {
        // Walks backwards so that removing an entry does not shift the entries still to be
        // visited. For example, Date 1000 with REFUSAL_DURATION 3600 expires once currentDate
        // exceeds 4600.
        for (int i = Refusals.Count - 1; i >= 0; i--)
        {
            if ((Refusals[i].Date + PetSettingsHandler.Instance.PetSettings.REFUSAL_DURATION) < currentDate)
            {
                Debug.Log("Removing refusal : " + Refusals[i]);
                Refusals.Remove(Refusals[i]);
            }
        }
    }

    public SerializableSkin RemoveSkin(SkinType skinType)
    {
        // Only the first skin of the type is removed. If none matches, Find yields the default
        // value, nothing is removed, and that value is returned.
        SerializableSkin serializableSkin = Skins.Find(s => s.SkinType == skinType);
        Skins.Remove(serializableSkin);
        return serializableSkin;
    }

    public void AddSkin(SkinType skinType, int skinId)
    {
        // No check for an existing skin of the same type is made here, so callers that want one
        // skin per type call RemoveSkin first.
        Skins.Add(new SerializableSkin { SkinType = skinType, ItemId = skinId });
    }

    public SerializableSkin GetEquipedSkinOfType(SkinType skinType)
    {
        return Skins.FirstOrDefault(s => s.SkinType == skinType);
    }

    public bool HasEquipedSkinOfType(SkinType skinType)
    {
        return GetEquipedSkinOfType(skinType) != null;
    }

    public bool IsSkinEquiped(int itemId)
    {
        return Skins.Any(s => s.ItemId == itemId);
    }

    public bool IsSkinEquiped(SkinType type)
    {
        return Skins.Any(s => s.SkinType == type);
    }

    public bool IsSick()
    {
        // States 0 to 3 are the sickness states. Any one of them counts as sick.
        return States.Contains(0) || States.Contains(2) || States.Contains(3) || States.Contains(1);
    }

    public int GetSickStateId()
    {
        // Priority order is 0, 2, 3, 1, and -1 means not sick. Only the winning id changes the
        // delays: with states {1, 3} this returns 3, so TotalHappinessDelay is halved but
        // TotalHungrinessDelay is not.
        if (States.Contains(0))
        {
            return 0;
        }
        else if (States.Contains(2))
        {
            return 2;
        }
        else if (States.Contains(3))
        {
            return 3;
        }
        else if (States.Contains(1))
        {
            return 1;
        }

        return -1;
    }

    public bool HasState(int state)
    {
        return States.Contains(state);
    }

    public void AddState(int state)
    {
        // Check state already present
        if (HasState(state))
        {
            return;
        }
        
        States.Add(state);

        if (OnStateAdded != null)
        {
            OnStateAdded(this, state);
        }
    }

    public void RemoveState(int state)
    {
        // Check state already absent
        if (!HasState(state))
        {
            return;
        }

        // Removes one occurrence. AddState never creates duplicates, but a list assigned through
        // the States setter could contain them.
        States.Remove(state);

        if (OnStateRemoved != null)
        {
            OnStateRemoved(this, state);
        }
    }

    public void RemoveGrowthStates()
    {
        // Each call raises OnStateRemoved only for growth states that were present.
        RemoveState(6);
        RemoveState(7);
        RemoveState(8);
    }

    public int GetGrowthState()
    {
        // Checks 6, then 7, then 8, and returns 0 when none is set. GetGrowthFactor uses the same
        // order.
        if (HasState(6))
        {
            return 6;
        }
        else if (HasState(7))
        {
            return 7;
        }
        else if (HasState(8))
        {
            return 8;
        }
        return 0;
    }

    // Events -------------------------------------------
    public delegate void UiFloatCharacUpdateHandler(PetDataController value, float delta);
    /// <summary>
    /// Each handler receives the controller and a delta. Gauges report the requested delta; the
    /// tendency properties report the stored delta.
    /// </summary>
    public event UiFloatCharacUpdateHandler OnEvolutionUpdate;
    public event UiFloatCharacUpdateHandler OnHealthUpdate;
    public event UiFloatCharacUpdateHandler OnHungrinessUpdate;
    public event UiFloatCharacUpdateHandler OnHappinessUpdate;
    public event UiFloatCharacUpdateHandler OnEnergyUpdate;
    public event UiFloatCharacUpdateHandler OnKindnessUpdate;
    public event UiFloatCharacUpdateHandler OnMaliceUpdate;
    public event UiFloatCharacUpdateHandler OnDirtinessUpdate;
    public event UiFloatCharacUpdateHandler OnDirtinessTendencyUpdate;
    public event UiFloatCharacUpdateHandler OnWeightUpdate;
    public event UiFloatCharacUpdateHandler OnWeightTendencyUpdate;
    public event UiFloatCharacUpdateHandler OnBeautyUpdate;
    public event UiFloatCharacUpdateHandler OnBeautySkinBonusUpdate;

    public delegate void UiIntCharacUpdateHandler(PetDataController value, int delta);
    public delegate void UiStateAddedHandler(PetDataController value, int state);
    public event UiStateAddedHandler OnStateAdded;
    public delegate void UiStateRemovedHandler(PetDataController value, int state);
    public event UiStateRemovedHandler OnStateRemoved;

    // Actions

    private static float ClampValue(float value)
    {
        // Static and shared by all gauge setters. The lower bound is a literal 0, not
        // DEFAULT_MIN_VALUE.
        return Mathf.Clamp(value, 0, PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE);
    }
    /// <summary>
    /// Décide si le drarovio tombe malade ou non. 
    /// La probabilité est calculée en fonction de la durée moyenne d'une maladie et du tick
    /// </summary>
    /// <returns></returns>
    public bool IsFallingIllByTime()
    {
        float p = Random.Range(0.0f, 1.0f);
        // The chance per tick is tick length × IllnessFactor / average duration. For example, a 60
        // s tick, factor 1 and 3600 s average give about 1.7%. Random.Range with floats includes
        // 1, so a product of 1 or more always returns true.
        return p <= PetSettingsHandler.Instance.PetSettings.GLOBAL_TICK_DURATION * this.CurrentLocalEvolution.IllnessFactor / PetSettingsHandler.Instance.PetSettings.ILLNESS_AVERAGE_DURATION;
    }

    /// <summary>
    /// Décide si le drarovio tombe malade ou non à cause d'une mauvaise conduite
    /// </summary>
    /// <param name="disease">Disease id</param>
    /// <returns></returns>
    public bool IsFallingIllByBehaviour(int disease)
    {
        float p = Random.Range(0.0f, 1.0f);

        // Disease 1 starts at 5%, disease 0 at 25%, and any other id at 10%. The evolution's
        // IllnessFactor then scales it, so disease 0 with factor 2 gives 50%.
        float probability = 0.1f;
        if (disease == 1)
        {
            probability = 0.05f;
        }
        else if (disease == 0)
        {
            probability = 0.25f;
        }

        probability *= this.CurrentLocalEvolution.IllnessFactor;

        return p <= probability;
    }

    public bool IsBrakmarianAngry()
    {
        double factor = GetEvolutionRates()[EvolutionType.Evil];
        // The draw spans 0..2, so the chance is (rate + 0.25) / 2. An Evil rate of 0 gives 12.5%;
        // a rate of 0.75 gives 50%.
        return Random.Range(0.0f, 2.0f) < factor + 0.25;
    }

    public bool IsBontarianAngry()
    {
        double factor = GetEvolutionRates()[EvolutionType.Reflection];
        return Random.Range(0.0f, 2.0f) < factor + 0.25;
    }

    /// <summary>
    /// Décide si le drarovio doit faire caca ou non
    /// La probabilité est calculée en proportion de la durée totale du prochain caca via la loi des tests
    /// </summary>
    /// <returns></returns>
    public bool IsDefecating()
    {
        float p = Random.Range(0.0f, 1.0f);
        // The chance is tick / defecate delay, scaled by fullness. For example, a 60 s tick, 3600
        // s delay, Hungriness 50 and max 100 give 60/3600 × 0.5 ≈ 0.83%. Max(1, …) keeps a
        // starving pet at a small non-zero chance.
        return p <= PetSettingsHandler.Instance.PetSettings.GLOBAL_TICK_DURATION / TotalDefecateDelay() * (Mathf.Max(1, Hungriness) / PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE);
    }

    public void UpdateHealth(float deltaTime)
    {
        // Unhappy leads to lost health
        if (IsHappiless())
        {
            // EMPTY_GAUGE_HEALTH_LOSS_DURATION acts as seconds per health point. Each empty gauge
            // applies its own loss, so with both empty, health falls twice as fast.
            Health -= deltaTime / PetSettingsHandler.Instance.PetSettings.EMPTY_GAUGE_HEALTH_LOSS_DURATION;
        }
        if (IsStarving())
        {
            Health -= deltaTime / PetSettingsHandler.Instance.PetSettings.EMPTY_GAUGE_HEALTH_LOSS_DURATION;
        }
    }

    public void UpdateHappiness(float deltaTime)
    {
        // The delay is seconds per point. For example, delay 36 with deltaTime 360 removes 10
        // points, clamped at 0 by the setter.
        Happiness -= deltaTime / TotalHappinessDelay();
    }

    public void UpdateHungriness(float deltaTime)
    {
        // Hungriness is clamped internally
        Hungriness -= deltaTime / TotalHungrinessDelay();
    }

    public void UpdateEnergy(float deltaTime)
    {
        // Sleeping makes energy come back
        if (IsSleeping())
        {
            // Sickness state 0 doubles the sleeping delay, so recovery is slower. It also halves
            // the awake delay, so drain is faster.
            Energy += deltaTime / TotalSleepingEnergyDelay();
        }
        else
        {
            Energy -= deltaTime / TotalAwakeEnergyDelay();
        }
    }

    public void UpdateEvolution(float deltaTime)
    {
        float states = GetGrowthFactor();

        // Calculate an age based on the current progress
        Age age = CurrentLocalEvolution.GetAge();
        // Progress is a percentage of the age's Duration, raised 10–30% by growth states. For
        // example, Duration 1000, deltaTime 10 and state 7 give 100×10/1000×1.2 = 1.2.
        Evolution += ((100 * deltaTime) / age.Duration) * (1 + states);
    }

    private float MitigateWith(float delta, ItemStatType statType, EvolutionType fromEvolutionType)
    {
        // Decreases pass through unchanged, so bonuses never soften losses.
        if (delta <= 0)
        {
            return delta;
        }

        // The stat's own item bonus is always added. The MeasuredBonus is added as well when this
        // evolution type is not the current best. Each part is capped at 1, so a gain can reach
        // three times its size. For example, delta 10, stat bonus 0.2 and measured bonus 0.1 give
        // 13.
        double bonus = GetItemBonusCount(statType) + ((fromEvolutionType == GetBestEvolutionType()) ? 0 : GetItemBonusCount(ItemStatType.MeasuredBonus));
        return (float)(delta + delta * bonus);
    }

    /// <summary>
    /// Compute the power of a given itemStat for one pet
    /// </summary>
    /// <param name="itemStat">Desired stat</param>
    /// <returns>The total bonus rate</returns>
    private double GetItemBonusCount(ItemStatType itemStat)
    {
        double bonus = 0;
        // A skin's level is how many of that item the inventory holds. Each skin and decoration
        // item id, including whatever value an empty decoration slot holds, must be present in
        // ItemsInfos.
        Skins.FindAll(s => ItemManager.Instance.ItemsInfos[s.ItemId].ItemStatType == itemStat).ForEach(s =>
        {
            bonus += GetSkinItemStatBonusForLevel(Inventory.Instance.GetItemQuantity(s.ItemId));
        });

        // Add for deco
        if (
            ItemManager.Instance.ItemsInfos[PetData.BottomLeftDecoration].ItemStatType == itemStat
            )
        {
            bonus += GetDecorationItemStatBonusForLevel(Inventory.Instance.GetItemQuantity(PetData.BottomLeftDecoration));
        }

        if (
            ItemManager.Instance.ItemsInfos[PetData.BottomRightDecoration].ItemStatType == itemStat
            )
        {
            bonus += GetDecorationItemStatBonusForLevel(Inventory.Instance.GetItemQuantity(PetData.BottomRightDecoration));
        }

        if (
            ItemManager.Instance.ItemsInfos[PetData.TopLeftDecoration].ItemStatType == itemStat
            )
        {
            bonus += GetDecorationItemStatBonusForLevel(Inventory.Instance.GetItemQuantity(PetData.TopLeftDecoration));
        }

        if (
            ItemManager.Instance.ItemsInfos[PetData.TopRightDecoration].ItemStatType == itemStat
            )
        {
            bonus += GetDecorationItemStatBonusForLevel(Inventory.Instance.GetItemQuantity(PetData.TopRightDecoration));
        }

        // The sum is capped at 1, that is +100%, and the cap is logged as an error.
        if (bonus > 1)
        {
            Debug.LogError("Max charac reached ! " + bonus);
            bonus = 1;
        }

        return bonus;
    }

    private static double GetSkinItemStatBonusForLevel(int level)
    {
        // Converts a percentage into a rate. For example, quantity 3 at SkinBasePercentage 5 gives
        // 0.15.
        return level * PetSettingsHandler.Instance.PetSettings.SkinBasePercentage / 100d;
    }

    private static double GetDecorationItemStatBonusForLevel(int level)
    {
        return level * PetSettingsHandler.Instance.PetSettings.DecorationBasePercentage / 100d;
    }

    public static double GetSkinItemStatBonusForLevelForDisplay(int level)
    {
        // Percent shown to the player, rounded up (7.5 shows as 8). The decoration variant below
        // is not rounded.
        return Math.Ceiling(level * PetSettingsHandler.Instance.PetSettings.SkinBasePercentage);
    }

    public static double GetDecorationItemStatBonusForLevelForDisplay(int level)
    {
        return level * PetSettingsHandler.Instance.PetSettings.DecorationBasePercentage;
    }

    public float GetGrowthFactor()
    {
        float state = 0;

        if (HasState(6))
        {
            // Added on top of 1 in UpdateEvolution, so state 6, 7 or 8 speeds evolution by 10%,
            // 20% or 30%.
            state = 0.1f;
        }
        else if (HasState(7))
        {
            state = 0.2f;
        }
        else if (HasState(8))
        {
            state = 0.3f;
        }
        return state;
    }

    public float DeadDelay()
    {
        // Returns -1 (no projection) while health is above MAX_RELOAD_HEALTH_LOSS.
        if (Health > PetSettingsHandler.Instance.PetSettings.MAX_RELOAD_HEALTH_LOSS)
        {
            return -1;
        }

        // The time for the gauge to reach zero, plus the time for the remaining health to drain at
        // one empty gauge's rate. The earlier of the happiness and hunger paths wins.
        float unhappinessDeath = HappilessDelay() + Health * PetSettingsHandler.Instance.PetSettings.EMPTY_GAUGE_HEALTH_LOSS_DURATION;
        float hungryDeath = StarvingDelay() + Health * PetSettingsHandler.Instance.PetSettings.EMPTY_GAUGE_HEALTH_LOSS_DURATION;
        float delay = Mathf.Min(unhappinessDeath, hungryDeath);

        DateTime now = DateTime.Now;

        DateTime deadDate = now.AddSeconds(delay);

        // When the projected death falls in the night, the part after 22:00 is moved to start at
        // 08:00 instead. For example, at 20:00 a 3 h delay lands at 23:00. That is 1 h past 22:00,
        // so it moves to 09:00 the next day, giving 13 h.
        if (PetReloader.IsNight(deadDate))
        {
            DateTime nightStart = new DateTime(now.Year, now.Month, now.Day, 22, 0, 0);

            // Cumulate nights and days durations 
            float daysFollowingHamstersDelay = (float)(deadDate - nightStart).TotalSeconds;
            // Deaths at or after 22:00 move to the next morning. Those in the early hours stay on
            // the same calendar day.
            int sleeping = deadDate.Hour >= 22 ? 1 : 0;
            DateTime morningStart = new DateTime(deadDate.Year, deadDate.Month, deadDate.Day, 8, 0, 0).AddDays(sleeping);
            DateTime realDeadDate = morningStart.AddSeconds(daysFollowingHamstersDelay);
            delay = (float)(realDeadDate - now).TotalSeconds;
        }

        return delay;
    }

    public bool IsBontarianDesire()
    {
        // Both weights are floored at 0.25, and the chance is Reflection weight / (sum of both).
        // For example, Evil 0.1 and Reflection 0.5 give 0.5 / 0.75 = 2/3.
        float minChances = Math.Max(0.25f, (float)GetEvolutionRates()[EvolutionType.Evil]);
        float maxChances = Math.Max(0.25f, (float)GetEvolutionRates()[EvolutionType.Reflection]);
        return Random.Range(0, 0 + minChances + maxChances) < maxChances;
    }

    public float SadDelay()
    {
        // Seconds until happiness reaches SadMinCap. For example, Happiness 40 with delay 36 gives
        // 30 × 36 = 1080.
        return Mathf.Max(0, Happiness - PetDataController.SadMinCap) * TotalHappinessDelay();
    }

    /// <summary>
    /// Returns the time before the pet will be full of sadness
    /// </summary>
    /// <returns></returns>
    public float HappilessDelay()
    {
        // Measured down to zero, not to DEFAULT_MIN_VALUE. DeadDelay builds on this value.
        return Happiness * TotalHappinessDelay();
    }

    public float HungryDelay()
    {
        return Mathf.Max(0, Hungriness - PetDataController.HungryMinCap) * TotalHungrinessDelay();
    }

    public float StarvingDelay()
    {
        return Hungriness * TotalHungrinessDelay();
    }

    public float TiredDelay()
    {
        // Energy does not drain while sleeping, so 0 here means no countdown.
        if (IsSleeping())
        {
            return 0;
        }

        return Mathf.Max(0, Energy - PetDataController.TiredMinCap) * TotalAwakeEnergyDelay();
    }

    public float ExhaustedDelay()
    {
        if (IsSleeping())
        {
            return 0;
        }

        return Energy * TotalAwakeEnergyDelay();
    }

    public float RestedDelay()
    {
        // Returns 0 while awake. Asleep, it measures to DEFAULT_MAX_VALUE, not to
        // WellRestedMaxCap.
        if (!IsSleeping())
        {
            return 0;
        }

        return (PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE - this.Energy) * TotalSleepingEnergyDelay();
    }

    public float TotalDefecateDelay()
    {
        float delay = CurrentLocalEvolution.DefecateDelay;

        // Each Total*Delay is seconds per gauge point. Halving it under the matching sickness id
        // makes that gauge move twice as fast, and only the id chosen by GetSickStateId counts.
        if (GetSickStateId() == 2)
        {
            delay = delay / 2f;
        }

        return delay;
    }

    public float TotalHappinessDelay()
    {
        float delay = CurrentLocalEvolution.HappinessDelay;

        if (GetSickStateId() == 3)
        {
            delay = delay / 2f;
        }

        return delay;
    }

    public float TotalHungrinessDelay()
    {
        float delay = CurrentLocalEvolution.HungrinessDelay;

        if (GetSickStateId() == 1)
        {
            delay = delay / 2f;
        }

        return delay;
    }

    public float TotalAwakeEnergyDelay()
    {
        float delay = CurrentLocalEvolution.EnergyDelay;

        if (GetSickStateId() == 0)
        {
            delay = delay / 2f;
        }

        return delay;
    }

    public float TotalSleepingEnergyDelay()
    {
        float delay = CurrentLocalEvolution.EnergyDelay;

        // Unlike the awake delay, the sleeping delay is doubled, so recovery takes twice as long.
        if (GetSickStateId() == 0)
        {
            delay = delay * 2f;
        }

        return delay;
    }

    public bool IsSad()
    {
        // The Sad/Hungry/Tired tests use the fixed constants. The Happiless/Starving/Exhausted and
        // Over* tests use the settings bounds. All comparisons are inclusive.
        return Happiness <= SadMinCap;
    }

    public bool IsHappy()
    {
        return Happiness >= HappyMaxCap;
    }

    public bool HasEmptyGauge()
    {
        return IsHappiless() || IsStarving();
    }

    public bool IsHappiless()
    {
        return Happiness <= PetSettingsHandler.Instance.PetSettings.DEFAULT_MIN_VALUE;
    }

    public bool IsOverHappy()
    {
        return Happiness >= PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE;
    }

    public bool IsHungry()
    {
        return Hungriness <= HungryMinCap;
    }

    public bool IsWellFeed()
    {
        return Hungriness >= WellFeedMaxCap;
    }

    public bool IsStarving()
    {
        return Hungriness <= PetSettingsHandler.Instance.PetSettings.DEFAULT_MIN_VALUE;
    }

    public bool IsOverFeed()
    {
        return Hungriness >= PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE;
    }

    public bool IsTired()
    {
        return Energy <= TiredMinCap;
    }

    public bool IsWellRested()
    {
        return Energy >= WellRestedMaxCap;
    }

    public bool IsExhausted()
    {
        return Energy <= PetSettingsHandler.Instance.PetSettings.DEFAULT_MIN_VALUE;
    }

    public bool IsOverRested()
    {
        return Energy >= PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE;
    }

    /// <summary>
    /// The pet state "sleeping"
    /// </summary>
    /// <returns></returns>
    public bool IsSleeping()
    {
        return HasState(PetState.Sleeping);
    }

    public bool IsFrozen()
    {
        return HasState(PetState.FROZEN);
    }

    public bool HasBottomDecoration()
    {
        // A slot value above 0 counts as equipped.
        return PetData.BottomLeftDecoration > 0 || PetData.BottomRightDecoration > 0;
    }

    public bool HasTopDecoration()
    {
        return PetData.TopLeftDecoration > 0 || PetData.TopRightDecoration > 0;
    }

    public int CountEquipedDecorations(int itemId)
    {
        int count = 0;
        // Counts the four slots independently, so the result is between 0 and 4.
        if (PetData.BottomLeftDecoration == itemId)
        {
            count++;
        }
        if (PetData.BottomRightDecoration == itemId)
        {
            count++;
        }
        if (PetData.TopLeftDecoration == itemId)
        {
            count++;
        }
        if (PetData.TopRightDecoration == itemId)
        {
            count++;
        }
        return count;
    }

    public void DoDefecate()
    {
        // At the cap no poo is added. A behaviour illness check with id 2 runs instead.
        if (this.PooCount >= PetSettingsHandler.Instance.PetSettings.POO_MAX_VALUE)
        {
            Pet.Instance.CheckIllnessApparitionByBehaviour(2);
        }
        else
        {
            // Random spot with x in -1.5..1.5 and y in 1.5..2.5.
            float x = UnityEngine.Random.Range(-1.5f, 1.5f);
            float y = UnityEngine.Random.Range(1.5f, 2.5f);
            SerializableVector3 pooPosition = new SerializableVector3(x, y, 0f);

            //Create poo
            if (PooManager.Instance != null)
            {
                PooManager.Instance.SpawnPoo(pooPosition);
            }

            // Save position in savefile
            this.PooPositions.Add(pooPosition);
        }
    }

    public float GetDisplayedWeight()
    {
        float max = CurrentLocalEvolution.GetAge().MaxWeight;
        // Maps Weight 0..100 onto a quarter to all of MaxWeight. For example, MaxWeight 20 and
        // Weight 50 give 5 + 7.5 = 12.5.
        return max / 4f + this.Weight * ((max * 3f) / 4f) / 100f;
    }

    public float GetTickDirtiness()
    {
        // Grows with the number of poos, and sickness state 2 halves it. For example, 3 poos, a 60
        // s tick and DIRTINESS_DURATION 600 give 0.3, or 0.15 when sick with state 2.
        return this.PooCount * (PetSettingsHandler.Instance.PetSettings.GLOBAL_TICK_DURATION / PetSettingsHandler.Instance.PetSettings.DIRTINESS_DURATION / (this.GetSickStateId() != 2 ? 1 : 2));
    }

    public float GetTickDirtinessTendancyLoss()
    {
        return PetSettingsHandler.Instance.PetSettings.GLOBAL_TICK_DURATION / PetSettingsHandler.Instance.PetSettings.CLEAN_DIRTINESS_DURATION;
    }

    public int GetCurrentEnergyBonus()
    {
        // Possible results are 2 (asleep), -1 (awake), 1 (asleep with sickness 0) and -2 (awake
        // with sickness 0).
        return (this.HasState(PetState.Sleeping) ? 2 : -1) + (this.HasState(0) ? -1 : 0);
    }

    public Dictionary<EvolutionType, double> GetEvolutionRates()
    {
        List<double> rates = new List<double> { Beauty, DirtinessTendency, Kindness, Malice, WeightTendency};

        // cv, capped at 1, is how much weight moves away from Normal. Normal keeps 1 - cv, and the
        // rest is shared in proportion to each tendency.
        double cv = Math.Min(rates.CoefficientOfVariance() * 2, 1);
        // The floor of 1 keeps the division defined. When the tendencies sum to less than 1, the
        // rates add up to less than 1.
        double max = Math.Max(rates.Sum(), 1);

        double normalRate = 1 - cv;
        // Worked case: with cv 0.6, Beauty 30 and the other four at 10 each (sum 70), Beauty gets
        // 30/70 × 0.6 ≈ 0.26 and Normal gets 0.4.
        double beautyRate = Beauty / max * cv;
        double dirtyRate = DirtinessTendency / max * cv;
        double reflexionRate = Kindness / max * cv;
        double evilRate = Malice / max * cv;
        double fatRate = WeightTendency / max * cv;

        return new Dictionary<EvolutionType, double>()
        {
            { EvolutionType.Normal, normalRate },
            { EvolutionType.Gorgeous, beautyRate },
            { EvolutionType.Dirty, dirtyRate },
            { EvolutionType.Reflection, reflexionRate },
            { EvolutionType.Evil, evilRate },
            { EvolutionType.Fat, fatRate }
        };
    }

    /// <summary>
    /// Get the best evolution type by comparing the stats
    /// </summary>
    /// <returns></returns>
    public EvolutionType GetBestEvolutionType()
    {
        // Sort a dictionary by their value. The returned list is sorted in DESC order
        return GetEvolutionRates().OrderByDescending(pair => pair.Value).First().Key;
    }
}
