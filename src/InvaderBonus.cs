/*
 * A timed or shot-limited power-up applied to the pet through start and end callbacks.
 * CreatBonusFromType builds a configured instance for each InvaderBonusType. The caller then calls
 * Start, which resets the timer and runs OnStart. Update is called each frame and counts down
 * seconds, running OnEnd and returning true on the frame time runs out. For shot-limited bonuses,
 * OnShoot instead consumes one unit of Duration per shot, so Duration means seconds or shots
 * depending on ShootCountConstraint.
 */
using System;
using Pelnerix.OMG.Audio;
using UnityEngine;

using Object = System.Object;

public class InvaderBonus
{

    public int Duration;
    public Action<InvaderPet> OnEnd;
    private Action<InvaderPet> OnStart;
    public InvaderBonusType Type;
    public bool ShootCountConstraint;

    /// <summary>
    /// Remaining seconds, copied from Duration by Reset and decremented only by Update.
    /// </summary>
    private float _timer;

    public void Start(InvaderPet pet)
    {
        Reset();
        OnStart(pet);
    }

    public void Reset()
    {
        _timer = Duration;
    }

    public bool Update(InvaderPet pet)
    {
        // Shot-limited bonuses never expire by time, so Update always reports false for them and
        // the caller must rely on OnShoot and HasShootLeft.
        if (ShootCountConstraint)
        {
            return false;
        }
        _timer -= Time.deltaTime;
        // With Duration 0, as for Life, the timer is already 0, so the first Update runs OnEnd and
        // returns true.
        if (_timer > 0)
        {
            return false;
        }
        OnEnd(pet);
        return true;
    }

    public void OnShoot(InvaderPet pet)
    {
        if (!ShootCountConstraint)
        {
            return;
        }
        // Duration itself is consumed here. For example, a RocketLauncher starting at 3 reaches 0
        // on the third shot, runs OnEnd, and HasShootLeft then returns false.
        Duration--;
        if (Duration <= 0)
        {
            OnEnd(pet);
        }
    }

    public bool HasShootLeft()
    {
        return Duration > 0;
    }

    public static InvaderBonus CreatBonusFromType(InvaderBonusType type)
    {
        // The pickup sound plays on every call, including for types that fall to the default case.
        AudioManager.Play("event:/GAME/Invader/GAM_Invader_PlayerGetBonus");

        switch (type)
        {
            case InvaderBonusType.Invicibility:
                // Invincibility is time-based with 100000 seconds and toggles the flag and its
                // visual object together.
                return new InvaderBonus
                {
                    Type = type,
                    Duration = 100000,
                    OnStart = (r) =>
                    {
                        r.Invincible = true;
                        r.InvincibleGameObject.SetActive(true);
                    },
                    OnEnd = (r) =>
                    {
                        r.Invincible = false;
                        r.InvincibleGameObject.SetActive(false);
                    }
                };
            // Speed lasts 15 shots and lowers the shoot countdown to 0.5. On end it sets the fixed
            // value 0.8 rather than restoring a saved one.
            case InvaderBonusType.Speed:
                return new InvaderBonus
                {
                    Type = type,
                    Duration = 15,
                    ShootCountConstraint = true,
                    OnStart = (r) =>
                    {
                        r.BaseShootCountdown = 0.5f;
                    },
                    OnEnd = (r) =>
                    {
                        r.BaseShootCountdown = 0.8f;
                    }
                };
            case InvaderBonusType.RocketLauncher:
                return new InvaderBonus
                {
                    Type = type,
                    Duration = 3,
                    ShootCountConstraint = true,
                    OnStart = (r) =>
                    {
                        r.Weapon = InvaderWeapons.RocketLauncher;
                    },
                    OnEnd = (r) =>
                    {
                        // The weapon returns to None only when HasOnlyOneWeaponBonusActive is
                        // true; otherwise the current weapon is left unchanged.
                        if (r.HasOnlyOneWeaponBonusActive())
                        {
                            r.Weapon = InvaderWeapons.None;
                        }
                    }
                };
            case InvaderBonusType.Laser:
                return new InvaderBonus
                {
                    Type = type,
                    Duration = 3,
                    ShootCountConstraint = true,
                    OnStart = (r) =>
                    {
                        r.Weapon = InvaderWeapons.Laser;
                    },
                    OnEnd = (r) =>
                    {
                        if (r.HasOnlyOneWeaponBonusActive())
                        {
                            r.Weapon = InvaderWeapons.None;
                        }
                    }
                };
            // Life grants its effect once in OnStart and has an empty OnEnd.
            case InvaderBonusType.Life:
                return new InvaderBonus
                {
                    Type = type,
                    Duration = 0,
                    OnStart = (r) =>
                    {
                        InvaderGameHandler.Instance.Life += 1;
                    },
                    OnEnd = (r) =>
                    {
                    }
                };
            default:
                // Unlisted types yield null, so callers must check the result.
                return null;
        }
    }
}
