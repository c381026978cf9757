/*
 * Runs the sequence of waves. Between waves, a RUSHING phase speeds up scrolling and makes the pet
 * invincible. During FIGHTING, Advance creates the next wave when needed and updates it. Regular
 * waves draw from Patterns; after four cleared waves, and never in VersusMode, the boss pattern
 * for the minigame level is used. Initialise must be called first, because it stores the bonus and
 * coin callbacks that later steps call. Counters for cleared waves and patterns feed the
 * completion value.
 */
using Pelnerix.OMG.Audio;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Controls the different waves and bosses
[ExecuteInEditMode]
public class ShooterWaveControler : MonoBehaviour
{
    public delegate void WaveAction();

    public bool SortPattern;
    public List<ShooterPattern> Patterns;
    public List<ShooterPattern> BossesPattern;
    public WaveControlerState state;
    public ShooterProgress ProgressBar;

    private int m_waveClearCount;
    private int m_patterClearCount;
    private ShooterBaseWave m_wave;
    private WaveAction m_spawnBonus;
    private WaveAction m_spawnCoin;

    public void HideProgress()
    {
        ProgressBar.gameObject.SetActive(false);
    }

    public void Update()
    {
        // Used to sort the patterns by difficulty from Unity's inspector
        if (SortPattern)
        {
            // The flag is reset so the sort runs once for each tick of the box in the inspector.
            SortPattern = false;
            Patterns.Sort();
        }
    }

    public void Initialise(WaveAction bonus, WaveAction coin)
    {
        m_spawnBonus = bonus;
        m_spawnCoin = coin;
        StartCoroutine(ToNextWave());
        ProgressBar.gameObject.SetActive(false);
    }

    public void Advance(float dt)
    {
        // No wave is created or updated during the rush.
        if(state == WaveControlerState.RUSHING)
        {   
            return;
        }

        if(m_wave == null)
        {
            CreateWave();
        }
        if(m_wave != null)
        {
            m_wave.Advance(dt);
        }
    }

    public void HideMobs()
    {
        if(m_wave != null)
        {
            m_wave.HideMobs();
        }
    }

    private void CreateWave()
    {
        m_wave = new ShooterBaseWave(this);
        // In versus mode the limit is int.MaxValue, so a boss never appears.
        int waveMaxCount = (ShooterGameHandler.Instance.VersusMode ? int.MaxValue : 4);
        if (m_waveClearCount >= waveMaxCount)
        {
            int iMinigameLevel = (GameHandler.Instance != null ? GameHandler.Instance.MiniGameLevel : 0);
            // The level is clamped to the last boss; for example, level 7 with 3 boss patterns
            // uses index 2.
            m_wave.CreateBoss(BossesPattern[iMinigameLevel >= BossesPattern.Count ? BossesPattern.Count - 1 : iMinigameLevel]);
        }
        else m_wave.CreateWave(Patterns);   
    }

    public float GetCompletion()
    {
        // For example, 2 cleared waves and 3 cleared patterns give (2 + 3 / 5) / 5 = 0.52.
        return ((float)m_waveClearCount + ((float)m_patterClearCount / 5.0f)) / 5.0f;
    }

    public void PatternClear()
    {
        m_patterClearCount += 1;
        m_spawnCoin();
    }

    public void OnWaveEnd()
    {
        m_waveClearCount += 1;
        // Clearing m_wave makes the next FIGHTING Advance build a new wave.
        m_patterClearCount = 0;
        m_wave = null;
        StartCoroutine(ToNextWave());
    }

    private IEnumerator ToNextWave()
    {
        AudioManager.Play("event:/GAME/Bulb-Attack/GAM_Bulb_Acceleration");

        state =  WaveControlerState.RUSHING;
        ProgressBar.AdvanceToWave(m_waveClearCount);

        ShooterGameHandler.Instance.StartCoroutine(StartSpeedCoroutine());
        ShooterPet.Instance.Invincible = true;
        ShooterPet.Instance.SpawnHyperLight();

        // The rush lasts five seconds in total before the slowdown starts.
        yield return new WaitForSeconds(1f);

        yield return new WaitForSeconds(3f);

        yield return new WaitForSeconds(1.0f);


        ShooterGameHandler.Instance.StartCoroutine(StopSpeedCoroutine(ShooterPet.Instance));

        // Normal
        state = WaveControlerState.FIGHTING;
        ProgressBar.gameObject.SetActive(false);
        yield return new WaitForSeconds(1f);
        // The bonus appears one second after fighting resumes.
        m_spawnBonus();
    }

    static private IEnumerator StartSpeedCoroutine()
    {
        // The factor rises by 2 per second, so going from 1 to 4 takes about 1.5 s.
        while (ShooterGameHandler.Instance.SpeedFactor < 4.0f)
        {
            ShooterGameHandler.Instance.SpeedFactor += Time.deltaTime * 2f;
            yield return new WaitForEndOfFrame();
        }
        ShooterGameHandler.Instance.SpeedFactor = 4f;

    }

    static private IEnumerator StopSpeedCoroutine(ShooterPet pet)
    {
        while (ShooterGameHandler.Instance.SpeedFactor > 1.0f)
        {
            // The factor shrinks by 5% per frame, so starting from 4 it takes 28 frames to drop
            // below 1, however long those frames are.
            ShooterGameHandler.Instance.SpeedFactor *= 0.95f;
            yield return new WaitForEndOfFrame();
        }
        ShooterGameHandler.Instance.SpeedFactor = 1.0f;
        pet.Invincible = false;
        // close invincibility
        Destroy(pet.InvincibleParticlesGameObject, 0.5f);
       
          // The particles play their closing animation during the 0.5 s before they are destroyed.
          if (pet.InvincibleParticlesGameObject != null) 
              pet.InvincibleParticlesGameObject.GetComponent<Animator>().SetTrigger("close");
        

    }

    public bool IsOver()
    {
        // This becomes true after the fifth cleared wave, which outside versus mode is the boss
        // wave.
        return m_waveClearCount > 4;
    }
}
