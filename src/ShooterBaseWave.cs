using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One enemy wave: a queue of patterns played one at a time. When the queue is empty, the
/// controller is told the wave has ended.
/// </summary>
public class ShooterBaseWave
{
	[HideInInspector]
	public ShooterPattern CurrentPattern;

	public int MaxDifficulty;
	public int PatternCount;

	private List<ShooterPattern> m_patternPool;
	private ShooterPattern m_currentPattern;

	private ShooterWaveControler m_controler;

	public ShooterBaseWave(ShooterWaveControler controler)
	{
		m_controler = controler;
	}

	public void HideMobs()
	{
		if(m_currentPattern != null)
			m_currentPattern.HideMobs();
	}

	public virtual void CreateWave(List<ShooterPattern> Patterns)
	{
		if (ShooterGameHandler.Instance.VersusMode)
		{
			CreateVersusModeWave(Patterns);
		}
		else
		{
			CreateNormalModeWave(Patterns);
		}
	}
	
	private void CreateVersusModeWave(List<ShooterPattern> Patterns)
	{
		m_patternPool = new List<ShooterPattern>();
		// Versus mode plays every given pattern, in list order.
		for (int i = 0; i < Patterns.Count; i++)
		{
			m_patternPool.Add(Patterns[i]);
		}
	}

	private void CreateNormalModeWave(List<ShooterPattern> Patterns)
	{
		// Construit la wave de façons à ne pas mettre ni trop facile, ni trop compliqué
		// et fait en sorte qu'il y ait un certain nombre de pattern...
		// Piochera dans la liste de pattern de façon un peu random
		m_patternPool = new List<ShooterPattern>();
		List<ShooterPattern> goodPatterns = new List<ShooterPattern>();
		// Without a GameHandler, level 1 is used. Patterns are kept when their difficulty runs
		// from level-3 to level+1, e.g. level 5 keeps difficulties 2 to 6.
		int level = GameHandler.Instance != null ? GameHandler.Instance.MiniGameLevel : 1;
		foreach (ShooterPattern pattern in Patterns)
		{
			// On a une liste de pattern pour cette difficulté...
			if (pattern.Difficulty <= level + 1 && pattern.Difficulty > level - 4)
			{
				goodPatterns.Add(pattern);
			}
		}

		for (int i = 0; i < GetPatternCountPerLevel(level); i++)
		{
			// on selectionne in pattern de cet interval
			if (goodPatterns.Count > 0)
			{
				// Draws are independent, so a pattern can repeat. When nothing fits the window,
				// any pattern may be drawn.
				int index = (int) (Random.value * goodPatterns.Count);
				m_patternPool.Add(goodPatterns[index]);
			}
			else
			{
				// Au cas où on pioche dans tout et n'importe comment :D
				int index = (int) (Random.value * Patterns.Count);
				m_patternPool.Add(Patterns[index]);
			}
		}
	}
	
	private int GetPatternCountPerLevel(int level)
	{
		// 3 patterns up to level 3, 4 up to level 7, and 5 beyond that.
		if (level <= 3)
			return 3;
		if (level <= 7)
			return 4;
		return 5;
	}

	public void CreateBoss(ShooterPattern pattern)
	{
		// A boss wave holds a single pattern.
		m_patternPool = new List<ShooterPattern>();
		m_patternPool.Add(pattern);
	}

	public virtual void EndWave()
	{
		m_controler.OnWaveEnd();
	}

    public virtual void Advance(float dt)
	{
		// The next pattern is taken only after OnPatternFinished clears the current one. A
		// repeated pattern object is reinitialised each time it comes up.
		if (m_currentPattern == null)
		{
			if (m_patternPool.Count == 0)
			{
				EndWave();
				return;
			}
			m_currentPattern = m_patternPool[0];
			m_patternPool.RemoveAt(0);

			m_currentPattern.InitialisePattern(this);
            m_controler.PatternClear();
		}

		m_currentPattern.Advance(dt);
	}

	public void OnPatternFinished()
	{
		m_currentPattern = null;
	}
}
