/*
 * Describes a timed power-up for the pet. A factory builds one per bonus type, with its duration,
 * cooldown, start and end actions, and a test for whether it is needed. The pet calls Start when
 * the bonus is collected, Reset to refill the timer on a repeat pickup, and Update each frame
 * until Update reports it finished. Finite bonuses run OnEnd as they expire. Infinite ones never
 * run it through Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ShooterBonus
{
    /// <summary>
    /// Defaults to always needed. Each factory entry replaces it with a condition on the pet or the
    /// game state.
    /// </summary>
    public System.Func<bool> IsNeeded = () => { return true; };
    public float Cooldown;
    public float Duration;

    public Action<ShooterPet> OnEnd;
    private Action<ShooterPet> OnStart;
    public ShooterBonusType Type;
    private float _timer;


    /// <summary>
    /// Arms the timer from Duration before running the type's start action.
    /// </summary>
    public void Start(ShooterPet pet)
    {
        Reset();
        OnStart(pet);
    }

    public void Reset()
    {
        _timer = Duration;
    }

    /// <summary>
    /// Returns true when the bonus is done. An infinite timer returns true at once without calling
    /// OnEnd, so the pet drops such bonuses from its set on the next update while their effects
    /// remain. A finite timer counts down by frame time and calls OnEnd at zero. For example,
    /// Duration 20 ends about 20 seconds after Start.
    /// </summary>
    public bool Update(ShooterPet pet)
    {
        if (float.IsPositiveInfinity(_timer))
            return true;
        _timer -= Time.deltaTime;
        if (_timer > 0)
            return false;
        OnEnd(pet);
        return true;
    }

    /// <summary>
    /// Types without a case here yield null.
    /// </summary>
    public static ShooterBonus CreatBonusFromType(ShooterBonusType type)
    {
        switch (type)
        {
            // The shield bonuses have an infinite duration, so their effect ends when the shield
            // is hit rather than through the timer.
            case ShooterBonusType.Invincincibility:
                return new ShooterBonus()
                {
                    Type = type, Duration = Mathf.Infinity, Cooldown = 10f,
                    OnStart = r => { r.SpawnShield(ShieldType.CLASSIC); },
                    OnEnd = r => { },
                    IsNeeded = () => !ShooterPet.Instance.HasShield && !ShooterGameHandler.Instance.VersusMode
                };
            case ShooterBonusType.Freeze:
                return new ShooterBonus()
                {
                    Type = type, Duration = Mathf.Infinity, Cooldown = 10f,
                    OnStart = r =>
                    {
                        Pelnerix.OMG.Audio.AudioManager.Play("event:/GAME/Bulb-Attack/GAM_Bulb_BonusClock");

                        r.SpawnShield(ShieldType.FREEZE);
                    },
                    OnEnd = r => { },
                    IsNeeded = () => !ShooterPet.Instance.HasShield
                };
            // Magnet switches the board's coin flag and the pet's magnet effect together, and
            // clears both in OnEnd 100 seconds later unless Reset extends it.
            case ShooterBonusType.Magnet:
                return new ShooterBonus()
                {
                    Type = type, Duration = 100f, Cooldown = 5f,
                    OnStart = r =>
                    {
                        ShooterBoard.Instance.CoinMagnetActive = true;
                        r.SetMagnetActive(true);
                        Pelnerix.OMG.Audio.AudioManager.Play("event:/GAME/Bulb-Attack/GAM_Bulb_BonusMagnet");
                    },
                    OnEnd = r =>
                    {
                        ShooterBoard.Instance.CoinMagnetActive = false;
                        r.SetMagnetActive(false);
                    },
                    IsNeeded = () => !ShooterPet.Instance.HasActiveBonus(ShooterBonusType.Magnet)
                };
            // While this bonus is active, the pet fires two extra angled bullets and shows its
            // satellites. OnEnd shrinks the satellites after 20 seconds.
            case ShooterBonusType.Shoot:
                return new ShooterBonus()
                {
                    Type = type, Duration = 20.0f, Cooldown = 10f,
                    OnStart = r => { r.OnSpawnSatelite(); },
                    OnEnd = r => { r.OnDeSpawnSatelite(); },
                    IsNeeded = () => !ShooterPet.Instance.HasActiveBonus(ShooterBonusType.Shoot)
                };
            case ShooterBonusType.Life:
                return new ShooterBonus()
                {
                    Type = type, Duration = Mathf.Infinity, Cooldown = 15f,
                    OnStart = r => { r.OnHeartBonus(); },
                    OnEnd = r => { },
                    IsNeeded = () => ShooterPet.Instance.Life < ShooterPet.MaxLife
                };
        }

        return null;
    }

    /// <summary>
    /// Raises the game speed factor by 2 per second, one step per frame end, then pins it at
    /// exactly 4. Starting from 1, this takes about 1.5 seconds.
    /// </summary>
    static IEnumerator StartSpeedCoroutine()
    {
        while (ShooterGameHandler.Instance.SpeedFactor < 4.0f)
        {
            ShooterGameHandler.Instance.SpeedFactor += Time.deltaTime * 2.0f;
            yield return new WaitForEndOfFrame();
        }

        ShooterGameHandler.Instance.SpeedFactor = 4.0f;
    }

    /// <summary>
    /// Shrinks the speed factor by 5% per frame until it reaches 1, which takes about 28 frames
    /// from 4. It then ends the pet's invincibility and closes and removes the hyper-light effect.
    /// </summary>
    static IEnumerator StopSpeedCoroutine(ShooterPet pet)
    {
        while (ShooterGameHandler.Instance.SpeedFactor > 1.0f)
        {
            ShooterGameHandler.Instance.SpeedFactor *= .95f;
            yield return new WaitForEndOfFrame();
        }

        ShooterGameHandler.Instance.SpeedFactor = 1.0f;
        pet.Invincible = false;
        GameObject.Destroy(pet.InvincibleParticlesGameObject, .5f);
        pet.InvincibleParticlesGameObject.GetComponent<Animator>().SetTrigger("close");
    }
}
