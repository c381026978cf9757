/*
 * Catches a saved pet up on the time that passed since its last save. ReloadPet computes the
 * unreplayed seconds and walks forward from the save date in day periods (08:00 to 22:00) and
 * night periods (22:00 to 08:00). It feeds each slice to ReplayPetUntil, advances evolution, and
 * saves at the end. ReplayPetUntil updates malice, energy, happiness, hunger, weight, poo,
 * dirtiness and sickness for one slice, and skips its health-loss steps at night. The static
 * _petWasSick and _healthLoss carry state across slices, capping health loss per replayed 24 hours
 * at MAX_RELOAD_HEALTH_LOSS.
 */
using UnityEngine;
using System;

public static class PetReloader {
    /// <summary>
    /// 86400 seconds. Once this much time has been replayed, the health-loss total starts again
    /// from zero.
    /// </summary>
    private static float DayDuration = 3600f * 24f;
    private static float HourDuration = 3600f;
    private static bool _petWasSick = false;
    /// <summary>
    /// Health already taken in the current replayed day. It is reset at the start of each reload.
    /// </summary>
    private static float _healthLoss = 0f;

    public static void ReloadPet() {
        if (GameHandler.Instance == null) {
            return;
        }
        
        PetDataController petDataController = GameHandler.Instance.PetDataController;
        // A frozen pet, or one with no data, is not replayed or saved.
        if (petDataController == null || petDataController.PetData == null || petDataController.HasState(PetState.FROZEN)) {
            return;
        }

        DateTime petStartDate = petDataController.StartDate;
        DateTime petSaveDate = petDataController.SaveDate;
        float petAge = petDataController.GetTime();

        _petWasSick = petDataController.IsSick();

        float petSinceLastSave;
        {
            // The pet's age at its last save, in seconds.
            petSinceLastSave = (float) (petSaveDate - petStartDate).TotalSeconds;
        }
        
        // Current age, truncated to whole seconds, minus the age at save. Example: started 10:00,
        // saved 12:00 (7200 s), age now 10800 s, so 3600 s are replayed.
        float totalDurationToReplay = (long) petAge - petSinceLastSave;

        EvolutionManager evolutionManager = EvolutionManager.Instance;
        // The evolution is looked up once for the age at reload and used for every slice.
        LocalEvolution evolution = evolutionManager.GetEvolution(petDataController.PetData.Age, petDataController.PetData.EvolutionTypeId);

        DateTime nowDateTime = petSaveDate;
        _healthLoss = 0f;
        float totalDayDonePlayed = 0f;
        while (totalDurationToReplay > 0f) {
            // Each slice ends at the next period boundary or when the time runs out. Example:
            // saved 20:30 with 54000 s to replay gives 5400 s of day up to 22:00, then 36000 s of
            // night up to 08:00, then 12600 s of day.
            float firstStepDuration = Mathf.Min(PeriodDuration(nowDateTime), totalDurationToReplay);
            
            // A zero-length period would never shorten the remaining time, so the loop stops.
            if (firstStepDuration <= 0f) {
                break;
            }
            
            ReplayPetUntil(petDataController, evolution, firstStepDuration, IsNight(nowDateTime));
            petDataController.UpdateEvolution(firstStepDuration);
            
            totalDurationToReplay -= firstStepDuration;
            totalDayDonePlayed += firstStepDuration;
            
            // The cap resets after every 24 replayed hours counted from the save, not at calendar
            // midnight.
            if (totalDayDonePlayed >= DayDuration) {
                _healthLoss = 0f;
                totalDayDonePlayed = 0f;
            }
            nowDateTime = GetEndPeriodDate(nowDateTime);
        }

        SaveManager.Instance.SavePet();
    }

    public static bool IsNight(DateTime dateTime) {
        // Night covers 22:00 through 07:59.
        return dateTime.Hour >= 22 || dateTime.Hour < 8;
    }

    private static float PeriodDuration(DateTime dateTime) {
        DateTime endPeriod = GetEndPeriodDate(dateTime);
        float periodTotalDuration = (float) (endPeriod - dateTime).TotalSeconds;
        return periodTotalDuration;
    }

    private static DateTime GetEndPeriodDate(DateTime dateTime) {
        DateTime endPeriod;
        if (IsNight(dateTime)) {
            if (dateTime.Hour >= 22) {
                // An evening night runs to 08:00 the next day. AddDays handles month and year
                // rollover.
                DateTime tempDate = dateTime.AddDays(1d);
                endPeriod = new DateTime(tempDate.Year, tempDate.Month, tempDate.Day, 8, 0, 0);
            } else {
                // In this branch the hour is below 8, so the added day term is 0 and the night
                // ends at 08:00 the same day. Example: 03:15 gives 4 h 45 min.
                endPeriod = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day + (dateTime.Hour < 22 ? 0 : 1), 8, 0,
                                         0);
            }
        } else {
            endPeriod = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, 22, 0, 0);
        }

        return endPeriod;
    }
    
    private static void ReplayPetUntil(PetDataController petDataControllerCopy,
                                       LocalEvolution evolution,
                                       float replayDuration,
                                       bool isNight) {
        int petHealthLossMax = PetSettingsHandler.Instance.PetSettings.MAX_RELOAD_HEALTH_LOSS;
        // Malice rises by one per replayed hour, but only for slices of at least an hour while a
        // gauge is empty. Example: 5400 s adds 1.5.
        if (replayDuration >= HourDuration && petDataControllerCopy.HasEmptyGauge()) {
            petDataControllerCopy.Malice += replayDuration / HourDuration;
        }
        
        // INIT HAPPINESS
        {
            if (petDataControllerCopy.HasState(PetState.Sleeping)) {
                int bonus = petDataControllerCopy.GetCurrentEnergyBonus();
                // Seconds until energy is full. Example: energy 40, bonus 2, EnergyDelay 60 gives
                // 1800 s. A 3600 s slice then adds 2 × 1800 / 60 = 60, reaching 100.
                float remainingToFull = (100f - petDataControllerCopy.Energy) / bonus * evolution.EnergyDelay;
                
                if (remainingToFull > replayDuration) {
                    petDataControllerCopy.Energy += bonus * replayDuration / evolution.EnergyDelay;
                } else {
                    petDataControllerCopy.Energy += bonus * remainingToFull / evolution.EnergyDelay;
                }
            } else {
                float toLose = - (replayDuration / evolution.EnergyDelay) * petDataControllerCopy.GetCurrentEnergyBonus();
                // The drain would go past the current energy, so the pet falls asleep and the rest
                // of the step is replayed.
                if (toLose - petDataControllerCopy.Energy > 0) {
                    // Subtracts the time needed to drain the current energy to zero. Example:
                    // energy 10, delay 60, bonus magnitude 1 gives 600 s, so 3000 s remain asleep.
                    float remainingDuration = replayDuration - petDataControllerCopy.Energy * evolution.EnergyDelay / Math.Abs( petDataControllerCopy.GetCurrentEnergyBonus());
                    petDataControllerCopy.AddState(PetState.Sleeping);
                    
                    // The bonus is read again after the pet falls asleep rather than reusing the
                    // value from before the state change.
                    int bonus = petDataControllerCopy.GetCurrentEnergyBonus();
                    petDataControllerCopy.Energy = bonus * remainingDuration / evolution.EnergyDelay;
                } else {
                    petDataControllerCopy.Energy -= toLose;
                }
            }

            // Happiness drops by one per HappinessDelay. A slice of one delay or less leaves it
            // unchanged.
            float happinessWeightGain = replayDuration / evolution.HappinessDelay;
            if (happinessWeightGain > 1) {
                if (happinessWeightGain - petDataControllerCopy.Happiness > 0) {
                    // Seconds spent with happiness already at zero. Health is taken from this time
                    // only during the day.
                    float replay = replayDuration - petDataControllerCopy.Happiness * evolution.HappinessDelay;
                    if (!isNight && _healthLoss < petHealthLossMax) {
                        float healthLoss = replay / PetSettingsHandler.Instance.PetSettings.EMPTY_GAUGE_HEALTH_LOSS_DURATION;
                        float healthLossBeforeReplay = _healthLoss;
                        _healthLoss = Mathf.Clamp(_healthLoss + healthLoss, 0f, petHealthLossMax);
                        // Only the part that fits under the cap is taken. Example: cap 30, already
                        // 25, new loss 10 takes 5 and leaves the total at 30.
                        petDataControllerCopy.Health -= Mathf.Clamp(healthLoss, 0f, _healthLoss - healthLossBeforeReplay);
                    }

                    if (petDataControllerCopy.Health <= 0) {
                        // A dead pet ends the slice here, so happiness is not lowered and the
                        // later blocks do not run.
                        return;
                    }
                }
                petDataControllerCopy.Happiness -= happinessWeightGain;
            }
        }

        // INIT HUNGER
        {
            var delay = petDataControllerCopy.TotalHungrinessDelay();
            float hungerWeightGain = replayDuration / delay;
            // Same empty-gauge health rule as happiness, with TotalHungrinessDelay as the rate.
            // Hungriness itself is lowered in the poo block.
            if (hungerWeightGain > 0) {
                if (hungerWeightGain - petDataControllerCopy.Hungriness > 0) {
                    float replay = replayDuration - petDataControllerCopy.Hungriness * delay;
                    if (!isNight && _healthLoss < petHealthLossMax) {
                        float healthLoss = replay / PetSettingsHandler.Instance.PetSettings.EMPTY_GAUGE_HEALTH_LOSS_DURATION;
                        float healthLossBeforeReplay = _healthLoss;
                        _healthLoss = Mathf.Clamp(_healthLoss + healthLoss, 0f, petHealthLossMax);
                        petDataControllerCopy.Health -= Mathf.Clamp(healthLoss, 0f, _healthLoss - healthLossBeforeReplay);
                    }

                    if (petDataControllerCopy.Health <= 0) {
                        return;
                    }
                }
            }
        }
        
        // INIT WEIGHT
        {
            float weightLoss = replayDuration / PetSettingsHandler.Instance.PetSettings.WEIGHT_AVERAGE_DURATION;
            float oldWeight = petDataControllerCopy.Weight;
            if (weightLoss > 0 && petDataControllerCopy.Weight > 0) {
                // Weight falls by one per WEIGHT_AVERAGE_DURATION and stops at zero. The amount
                // actually lost is added to WeightTendency.
                petDataControllerCopy.Weight = Mathf.Clamp(petDataControllerCopy.Weight - weightLoss, 0f, oldWeight);
                petDataControllerCopy.WeightTendency += (oldWeight - petDataControllerCopy.Weight);
            }
        }

        // INIT POO
        {
            float oldHungry = petDataControllerCopy.Hungriness;
            petDataControllerCopy.Hungriness -= replayDuration / petDataControllerCopy.TotalHungrinessDelay();
            float remainingReplayDuration = replayDuration;
            // Turns the actual drop in hungriness back into seconds of digestion.
            float lostWeightFromLastReloadSave = (oldHungry - petDataControllerCopy.Hungriness) *
                                         petDataControllerCopy.TotalHungrinessDelay();
            float defecateProbabilityFactor = lostWeightFromLastReloadSave / petDataControllerCopy.TotalDefecateDelay();
            // The average of the old and new hungriness, never below 0.5.
            float hungrinessFactor = Mathf.Max(1, oldHungry + petDataControllerCopy.Hungriness) / 2;
            // Random count, truncated and clamped to POO_MAX_VALUE. Example: random 0.8, factor 3,
            // average 50, divisor 100 gives 1.2, so one poo.
            int pooCount = Mathf.Clamp((int) (UnityEngine.Random.value * defecateProbabilityFactor * hungrinessFactor / PetSettingsHandler.Instance.PetSettings.DEFAULT_MAX_VALUE), 0,
                                       PetSettingsHandler.Instance.PetSettings.POO_MAX_VALUE);
            // For a clean pet with no poo, a random wait before the first one is taken out of the
            // time that adds dirtiness.
            if (petDataControllerCopy.PooCount == 0 && petDataControllerCopy.Dirtiness <= PetSettingsHandler.Instance.PetSettings.DIRTINESS_MIN_THRESHOLD) {
                float firstCaca = UnityEngine.Random.value * defecateProbabilityFactor * petDataControllerCopy.TotalDefecateDelay();
                remainingReplayDuration -= firstCaca;
            }

            int oldPooCount = petDataControllerCopy.PooCount;
            for (int i = 0; i < pooCount; ++i) {
                petDataControllerCopy.DoDefecate();
            }
            
            float dirtinessLoss = remainingReplayDuration / PetSettingsHandler.Instance.PetSettings.DIRTINESS_DURATION / 
                                  (petDataControllerCopy.GetSickStateId() != 2 ? 1 : 2);
            // Integer average: 1 and 2 give 1, while 0 and 1 give 0, so no dirtiness is added.
            int pooAverageCount = (oldPooCount + petDataControllerCopy.PooCount) / 2;
            petDataControllerCopy.Dirtiness += pooAverageCount * dirtinessLoss;
            petDataControllerCopy.DirtinessTendency += pooAverageCount * dirtinessLoss;
        }

        // INIT HEALTH/SICK
        {
            // Uses sickness as it was when the reload began, so illness that starts during the
            // replay costs no health in this reload.
            if (_petWasSick) {
                if (!isNight && _healthLoss < petHealthLossMax) {
                    float healthLossBeforeReplay = _healthLoss;
                    float healthLoss = replayDuration / evolution.IllnessDelay;
                    _healthLoss = Mathf.Clamp(_healthLoss + healthLoss, 0f, petHealthLossMax);
                    petDataControllerCopy.Health -= Mathf.Clamp(healthLoss, 0f, _healthLoss - healthLossBeforeReplay);
                }
            } else if (!petDataControllerCopy.IsSick()) {
                // Days > 1 needs at least two whole days since the start, measured against the
                // real clock.
                if ((DateTime.Now - petDataControllerCopy.StartDate).Days > 1) {
                    float randValue = UnityEngine.Random.Range(0f, 1f);
                    // The illness chance is the slice length over ILLNESS_AVERAGE_DURATION.
                    // Example: 36000 s against 72000 s gives 50%, and a slice at least as long as
                    // that duration always qualifies.
                    if (randValue <= replayDuration / PetSettingsHandler.Instance.PetSettings.ILLNESS_AVERAGE_DURATION) {
                        petDataControllerCopy.AddState(3);
                    }
                }
            }
        }
    }
}
