using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The pet of the main scene. The menus act on it through Instance: feeding, treatments (the soap
/// among them), skins, sleep and games, with the effects the item data gives. The pet refuses what
/// its state does not allow (a message tells why), raises its desires from time to time, follows
/// its states (sickness, sleep, frost, growth) and ends its life once its health is gone. Every
/// change is saved.
/// </summary>
public class Pet : MonoBehaviour, PetDataListener
{
    public static Pet Instance;

    public PetAnimationHandler PetAnimationHandler;
    public InGameUIController InGameUiController;

    /// <summary>
    /// Seconds of wakefulness between two desires.
    /// </summary>
    public float DesireDelay = 60f;

    private const float FadeDuration = 0.25f;

    /// <summary>
    /// Raised with true when the pet falls asleep and false when it wakes up.
    /// </summary>
    public event Action<bool> OnPetSleepEvent;

    /// <summary>
    /// Set once the health is gone. A dead pet takes no action.
    /// </summary>
    public bool PetDead { get; private set; }

    private PetDataController _dataController;
    private float _desireTime;
    private bool _evolving;

    private void Awake()
    {
        Instance = this;
        _desireTime = DesireDelay;
        GameHandler.Instance.AddPetDataListener(this);
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }

        if (GameHandler.Instance != null)
        {
            GameHandler.Instance.RemovePetDataListener(this);
        }

        Unplug();
    }

    /// <summary>
    /// Follows the current pet, also when GameHandler changes it.
    /// </summary>
    public void PlugToData(PetDataController dataController)
    {
        Unplug();
        _dataController = dataController;
        _dataController.OnStateAdded += OnStateAdded;
        _dataController.OnStateRemoved += OnStateRemoved;
        _dataController.OnHealthUpdate += OnHealthUpdate;
        _dataController.OnEnergyUpdate += OnEnergyUpdate;
    }

    private void Unplug()
    {
        if (_dataController == null)
        {
            return;
        }

        _dataController.OnStateAdded -= OnStateAdded;
        _dataController.OnStateRemoved -= OnStateRemoved;
        _dataController.OnHealthUpdate -= OnHealthUpdate;
        _dataController.OnEnergyUpdate -= OnEnergyUpdate;
        _dataController = null;
    }

    private void Start()
    {
        if (GameHandler.Instance.ReplayPet)
        {
            GameHandler.Instance.ReplayPet = false;
            PetReloader.ReloadPet();
        }

        PetAnimationHandler.Enabled = true;
        RefreshAnimation();

        if (_dataController.IsSick())
        {
            ShowSickness(_dataController.GetSickStateId());
        }

        InGameUiController.CheckFrostEffect();

        if (_dataController.Health <= 0)
        {
            Die();
        }
    }

    /// <summary>
    /// Back from the background, the pet lives the time it was away.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            PetReloader.ReloadPet();
        }
    }

    private void Update()
    {
        if (_dataController == null || PetDead)
        {
            return;
        }

        CheckEvolution();
        RaiseDesire();
    }

    #region Care

    /// <summary>
    /// The food's stats go to the gauges (satiety and happiness through the evolution's eating
    /// factors, calories to the weight) and one is used up. A full pet refuses food that it does
    /// not desire; eating while well fed may make it ill (disease 1).
    /// </summary>
    public void Feed(FoodItemInfo food)
    {
        if (!CheckPetStateForAction())
        {
            return;
        }

        PetDataController pet = _dataController;
        if (pet.IsOverFeed() && !IsCurrentDesire(food.ItemId))
        {
            pet.AddState(PetState.RefusingFood);
            Refuse(PetDesireManager.DesireType.Eat, food, I18n.PetRefuseEat);
            return;
        }

        bool wellFed = pet.IsWellFeed();
        LocalEvolution evolution = pet.CurrentLocalEvolution;

        pet.Hungriness += food.Satiety * evolution.EatHungrinessFactor;
        pet.Happiness += food.Happiness * evolution.EatHappinessFactor;
        pet.Health += food.Health;
        pet.Energy += food.EnergyBonus;
        pet.Weight += food.Calories;

        UseItem(food);
        PetAnimationHandler.PlayAnimOneShot(AnimationSequences.EatSequence);

        CheckDesires(food.ItemId, PetDesireManager.DesireType.Life, PetDesireManager.DesireType.SweetFood,
            PetDesireManager.DesireType.Eat);

        if (wellFed)
        {
            CheckIllnessApparitionByBehaviour(1);
        }

        Save();
    }

    /// <summary>
    /// Applies a treatment and uses one up. A cure needs its disease (the cures come in the order of
    /// the sickness states), the soap needs some dirt, the growth boost stops at its last level;
    /// otherwise the pet refuses and nothing is used.
    /// </summary>
    public void Heal(TreatmentItemInfo treatment)
    {
        if (!CheckPetStateForAction())
        {
            return;
        }

        PetDataController pet = _dataController;
        PetSettings settings = PetSettingsHandler.Instance.PetSettings;
        float max = settings.DEFAULT_MAX_VALUE;

        switch (treatment.TreatmentType)
        {
            case TreatmentType.RemoveParasiteDisease:
            case TreatmentType.RemoveSolitaryDisease:
            case TreatmentType.RemoveFlueDisease:
            case TreatmentType.RemoveVirusDisease:
            case TreatmentType.RemoveCoughDisease:
            {
                int disease = (int) treatment.TreatmentType;
                if (!pet.HasState(disease))
                {
                    Refuse(PetDesireManager.DesireType.Heal, treatment, I18n.PetRefuseHeal);
                    return;
                }

                pet.RemoveState(disease);
                break;
            }
            case TreatmentType.FullEnergy:
                pet.Energy = max;
                break;
            case TreatmentType.FullHealth:
                pet.Health = max;
                break;
            case TreatmentType.FullSaciety:
                pet.Hungriness = max;
                break;
            case TreatmentType.FullHappiness:
                pet.Happiness = max;
                break;
            case TreatmentType.FullHeal:
                pet.Health = max;
                pet.Hungriness = max;
                pet.Happiness = max;
                pet.Energy = max;
                break;
            case TreatmentType.WeightLoss:
                pet.Weight = settings.DEFAULT_MIN_VALUE;
                break;
            case TreatmentType.Soap:
                if (pet.Dirtiness <= settings.DEFAULT_MIN_VALUE)
                {
                    Refuse(PetDesireManager.DesireType.Clean, treatment, I18n.PetRefuseClean);
                    return;
                }

                pet.Dirtiness -= treatment.BonusDirtiness();
                pet.Beauty += treatment.BonusBeauty();
                PetAnimationHandler.PlayBubbles();
                break;
            case TreatmentType.AccelerateGrowth10:
            {
                // The boosts go 6, 7, 8 (+10%, +20%, +30% growth).
                int growth = pet.GetGrowthState();
                if (growth == 8)
                {
                    ShowMessage(I18n.MushroomLimitReached);
                    return;
                }

                pet.RemoveGrowthStates();
                pet.AddState(growth == 0 ? 6 : growth + 1);
                InGameUiController.RefreshEvolutionFactor(true);
                break;
            }
            case TreatmentType.DecelerateGrowth:
                pet.RemoveGrowthStates();
                InGameUiController.RefreshEvolutionFactor(true);
                break;
        }

        UseItem(treatment);
        PetAnimationHandler.PlayAnimOneShot(AnimationSequences.HappySequence);

        CheckDesires(treatment.ItemId, PetDesireManager.DesireType.Life, PetDesireManager.DesireType.Heal,
            PetDesireManager.DesireType.SweetFood, PetDesireManager.DesireType.Eat, PetDesireManager.DesireType.Clean);

        Save();
    }

    public void EquipSkin(SkinItemInfo skin)
    {
        SerializableSkin previous = _dataController.GetEquipedSkinOfType(skin.SkinType);
        if (previous != null)
        {
            DataAnalyzeManager.Instance.Send(new PetUndress
            {
                ItemId = previous.ItemId
            });
        }

        PetAnimationHandler.Equip(skin);

        DataAnalyzeManager.Instance.Send(new PetDress
        {
            ItemId = skin.ItemId
        });
    }

    public void UnEquipSkin(SkinType skinType)
    {
        SerializableSkin previous = PetAnimationHandler.UnEquip(skinType);
        if (previous == null)
        {
            return;
        }

        DataAnalyzeManager.Instance.Send(new PetUndress
        {
            ItemId = previous.ItemId
        });

        SaveManager.Instance.SavePet();
    }

    /// <summary>
    /// Tells whether the pet can take an action. A sleeping or frozen pet cannot: the player is
    /// asked to wake it up or to bring it out of the cold.
    /// </summary>
    public bool CheckPetStateForAction()
    {
        if (PetDead)
        {
            return false;
        }

        if (_dataController.IsFrozen())
        {
            Ask(I18n.UnFreezeWarning, UnFreeze);
            return false;
        }

        if (_dataController.IsSleeping())
        {
            Ask(I18n.WakeUpWarning, WakeUp);
            return false;
        }

        return true;
    }

    /// <summary>
    /// The sickness comes only to a pet that is not sick yet, with the chance of the disease.
    /// </summary>
    public void CheckIllnessApparitionByBehaviour(int disease)
    {
        if (_dataController.IsSick() || !_dataController.IsFallingIllByBehaviour(disease))
        {
            return;
        }

        _dataController.AddState(disease);
    }

    #endregion

    #region Sleep

    /// <summary>
    /// The sleep button. A sleeping pet asks to be woken up; a rested pet refuses to sleep.
    /// </summary>
    public void MakePetSleep()
    {
        if (!CheckPetStateForAction())
        {
            return;
        }

        if (_dataController.IsWellRested())
        {
            Refuse(PetDesireManager.DesireType.Sleep, null, I18n.SleepRefusal);
            return;
        }

        Sleep();
    }

    private void Sleep()
    {
        _dataController.AddState(PetState.Sleeping);

        // Before the sleep event, which closes the desire.
        PetDesireManager.Instance.CheckDesire(_dataController, PetDesireManager.DesireType.Sleep);

        if (OnPetSleepEvent != null)
        {
            OnPetSleepEvent(true);
        }

        DataAnalyzeManager.Instance.Send(new PetSleeping());
        SaveManager.Instance.SavePet();
    }

    private void WakeUp()
    {
        _dataController.RemoveState(PetState.Sleeping);

        if (OnPetSleepEvent != null)
        {
            OnPetSleepEvent(false);
        }

        DataAnalyzeManager.Instance.Send(new PetWakeUp());
        SaveManager.Instance.SavePet();
    }

    private void UnFreeze()
    {
        _dataController.RemoveState(PetState.FROZEN);
        SaveManager.Instance.SavePet();
    }

    #endregion

    #region Games

    /// <summary>
    /// An angry pet refuses to play; how often depends on its leaning (kind or malicious).
    /// </summary>
    public void PlayGame()
    {
        if (!CheckPetStateForAction())
        {
            return;
        }

        bool angry = IsBontarian() ? _dataController.IsBontarianAngry() : _dataController.IsBrakmarianAngry();
        if (angry)
        {
            Refuse(PetDesireManager.DesireType.Game, null, I18n.PetRefusePlay);
            return;
        }

        PlayWithoutAngrinessCheck();
    }

    /// <summary>
    /// Opens the mini-games, unless the pet is too tired (less than half the mini-games' energy).
    /// </summary>
    public void PlayWithoutAngrinessCheck()
    {
        if (!CheckPetStateForAction())
        {
            return;
        }

        if (_dataController.Energy < PetSettingsHandler.Instance.PetSettings.MiniGameEnergyMaxCount * 0.5f)
        {
            ShowMessage(I18n.TooTiredToPLay);
            return;
        }

        SaveManager.Instance.SavePet();
        SceneHandler.Load(SceneHandler.MiniGame);
    }

    #endregion

    #region Evolution

    /// <summary>
    /// Makes the pet this age and evolution type, with an empty evolution gauge, and shows it.
    /// The caller saves.
    /// </summary>
    public void SetEvolution(LocalEvolution evolution)
    {
        PetData data = _dataController.PetData;
        data.Age = (int) evolution.AgeType;
        data.EvolutionTypeId = (int) evolution.EvolutionType;
        _dataController.Evolution = 0;

        User.Instance.UnlockEvolution(data.DrarovioTypeId, data.Age, data.EvolutionTypeId);
        PetAnimationHandler.Init(_dataController);

        DataAnalyzeManager.Instance.Send(new StepPetLife
        {
            Time = DateTime.Now,
            Status = StepPetLife.PetStatus.Evolve.ToString()
        });
    }

    /// <summary>
    /// A full evolution gauge makes the pet evolve toward its best evolution type, if its age has a
    /// next one.
    /// </summary>
    private void CheckEvolution()
    {
        if (_evolving || _dataController.Evolution < PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE)
        {
            return;
        }

        LocalEvolution next = EvolutionManager.Instance.GetNextEvolutionFor(_dataController);
        if (next == null)
        {
            return;
        }

        _evolving = true;
        MainScene.Instance.OnEvolve(() =>
        {
            SetEvolution(next);
            SaveManager.Instance.SavePet();
            _evolving = false;
        });
    }

    #endregion

    #region Desires

    /// <summary>
    /// After DesireDelay seconds awake without a desire shown, the pet shows one, kind or
    /// malicious as its leaning draws it.
    /// </summary>
    private void RaiseDesire()
    {
        PetDesireManager desires = PetDesireManager.Instance;
        if (desires.Openned || _dataController.IsSleeping() || _dataController.IsFrozen())
        {
            return;
        }

        _desireTime -= Time.deltaTime;
        if (_desireTime > 0)
        {
            return;
        }

        _desireTime = DesireDelay;
        desires.OpenDesireManager(_dataController.IsBontarianDesire());
    }

    private static bool IsCurrentDesire(int itemId)
    {
        PetDesireManager desires = PetDesireManager.Instance;
        return desires.Openned && desires.GetCurrentDesireId() == itemId;
    }

    /// <summary>
    /// Only the desire shown, if its type and item match, is answered.
    /// </summary>
    private void CheckDesires(int itemId, params PetDesireManager.DesireType[] desireTypes)
    {
        foreach (PetDesireManager.DesireType desireType in desireTypes)
        {
            PetDesireManager.Instance.CheckDesire(_dataController, desireType, itemId);
        }
    }

    #endregion

    #region States

    private void OnStateAdded(PetDataController pet, int state)
    {
        if (IsSickness(state))
        {
            ShowSickness(state);
            DataAnalyzeManager.Instance.Send(new StepPetLife
            {
                Time = DateTime.Now,
                Status = StepPetLife.PetStatus.Sick.ToString()
            });
        }

        if (state == PetState.FROZEN)
        {
            InGameUiController.CheckFrostEffect();
        }

        RefreshAnimation();
    }

    private void OnStateRemoved(PetDataController pet, int state)
    {
        if (IsSickness(state) && !pet.IsSick())
        {
            PetAnimationHandler.PlaySick(false);
            SicknessStatus.Instance.CloseSickness();
        }

        if (state == PetState.FROZEN)
        {
            InGameUiController.CheckFrostEffect();
            PetAnimationHandler.SetFrozenMode(false);
        }

        RefreshAnimation();
    }

    private static bool IsSickness(int state)
    {
        return state >= (int) DiseaseEnum.CARPOULIA && state <= (int) DiseaseEnum.VARICELLE;
    }

    private void ShowSickness(int disease)
    {
        PetAnimationHandler.PlaySick(true, disease);
        SicknessStatus.Instance.SetSickness(disease);
    }

    /// <summary>
    /// An exhausted pet may fall ill (disease 0) and falls asleep; a sleeping pet wakes up once its
    /// energy is full.
    /// </summary>
    private void OnEnergyUpdate(PetDataController pet, float delta)
    {
        if (PetDead)
        {
            return;
        }

        if (pet.IsSleeping())
        {
            if (pet.IsOverRested())
            {
                WakeUp();
            }
        }
        else if (delta < 0 && pet.IsExhausted())
        {
            CheckIllnessApparitionByBehaviour(0);
            Sleep();
        }
    }

    private void OnHealthUpdate(PetDataController pet, float delta)
    {
        if (pet.Health <= 0)
        {
            Die();
        }
    }

    /// <summary>
    /// The end of the pet: the player is told, then a new egg is chosen.
    /// </summary>
    private void Die()
    {
        if (PetDead)
        {
            return;
        }

        PetDead = true;

        DataAnalyzeManager.Instance.Send(new StepPetLife
        {
            Time = DateTime.Now,
            Status = StepPetLife.PetStatus.Dead.ToString(),
            Death = _dataController.IsStarving() ? "no hunger" : null
        });

        PetAnimationHandler.PlayAnimLoop(AnimationSequences.CrySequence, true);
        SaveManager.Instance.SavePet();

        ShowMessage(I18n.PetDeadStart, () =>
        {
            ShowMessage(I18n.PetDeadEnd, () => SceneHandler.Load(SceneHandler.EggCreation));
        });
    }

    private void RefreshAnimation()
    {
        PetAnimationHandler.UpdateStaticAnim();
        PetAnimationHandler.ResetStaticAnim();
    }

    #endregion

    /// <summary>
    /// Fades the overlay out or back in (screenshots, dialogs over the scene). Unless onlyUi, the pet
    /// fades with it.
    /// </summary>
    public void FadeMainSceneElements(bool fadeOut, bool onlyUi)
    {
        float alpha = fadeOut ? 0f : 1f;

        CanvasGroup canvas = InGameUiController.GetComponent<CanvasGroup>();
        canvas.DOFade(alpha, FadeDuration);
        canvas.interactable = !fadeOut;
        canvas.blocksRaycasts = !fadeOut;

        if (onlyUi)
        {
            return;
        }

        DOTween.To(PetAnimationHandler.GetAlpha, PetAnimationHandler.SetAlpha, alpha, FadeDuration);
    }

    #region Helpers

    private static void UseItem(ItemInfo item)
    {
        Inventory.Instance.RemoveItem(item.ItemId, 1);

        DataAnalyzeManager.Instance.Send(new PetCare
        {
            ItemId = item.ItemId
        });
    }

    /// <summary>
    /// The inventory is saved with the account.
    /// </summary>
    private static void Save()
    {
        SaveManager.Instance.SavePet();
        SaveManager.Instance.SaveAccount();
    }

    /// <summary>
    /// True when the pet leans to kindness rather than malice.
    /// </summary>
    private bool IsBontarian()
    {
        var rates = _dataController.GetEvolutionRates();
        return rates[EvolutionType.Reflection] >= rates[EvolutionType.Evil];
    }

    /// <summary>
    /// The pet refuses an action: it says no, tells the player why, and the refusal is kept with
    /// the pet (expired ones are dropped first). The item, if any, is not used.
    /// </summary>
    private void Refuse(PetDesireManager.DesireType desireType, ItemInfo item, string messageKey)
    {
        bool bontarian = IsBontarian();
        long now = DateTime.Now.ToBinary();

        _dataController.CheckRefusalsDate(now);
        _dataController.AddActiveRefusal(bontarian, now, desireType);

        DataAnalyzeManager.Instance.Send(new PetRefuseAction
        {
            Category = item != null ? item.ItemType.ToString() : ItemType.None.ToString(),
            Item = item != null ? item.ItemId : 0,
            Orientation = (bontarian ? PetDesireManager.DesireOrientation.Bontarian : PetDesireManager.DesireOrientation.Brakmarian).ToString(),
            Action = desireType.ToString()
        });

        PetAnimationHandler.PlayAnimOneShot(AnimationSequences.NoSequence);
        ShowMessage(messageKey);
        SaveManager.Instance.SavePet();
    }

    private void ShowMessage(string key, UnityAction onClose = null)
    {
        UiMessageBoxController box = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
        box.Message.text = TranslationBase.Instance.GetTranslationFor(key, _dataController.Name);
        box.SetDefaultButton(UiMessageBoxController.Color.Green, TranslationBase.Instance.GetTranslationFor("OK"), onClose);
        box.ScrollIn();
    }

    private void Ask(string key, UnityAction yes)
    {
        UiMessageBoxController box = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
        box.Message.text = TranslationBase.Instance.GetTranslationFor(key, _dataController.Name);
        box.AddButton(UiMessageBoxController.Color.Green, TranslationBase.Instance.GetTranslationFor("YES"), yes);
        box.SetDefaultButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("NO"));
        box.ScrollIn();
    }

    #endregion
}
