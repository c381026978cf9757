/*
 * A serializable group of monsters. InitialisePattern creates each listed monster from the board's
 * prefab lists, places it half a screen above its slot, wires its callbacks and starts an intro
 * coroutine on the board. The intro slides the monsters down while they are unhittable,
 * half-scaled and half-transparent, then tweens them back to full size and opacity and switches to
 * RUNNING. Advance then updates the living monsters, drops destroyed ones and tells the wave once
 * none remain. SetMonster is the boss path: it has to run before InitialisePattern so that normal
 * spawning is skipped and its single entry guides the intro. CompareTo orders patterns by
 * Difficulty.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// A serializable group of monsters spawned together, edited from the Unity editor
[Serializable]
public class ShooterPattern : IComparable<ShooterPattern>
{
    public string name;
    public int Difficulty;
    public float MaxDuration;

    public bool LinkedDirection;
    public Vector2 GlobalDirection;
    public Vector2 GlobalSpeed;

    public List<ShooterMonsterSpawnInfo> Monsters;

    private ShooterBaseWave m_wave;

    /// <summary>
    /// This list is filled in the same order as Monsters, which the intro relies on to pair each
    /// monster with its spawn entry by index.
    /// </summary>
    private List<ShooterMonster> m_livingMonsters;

    private ShooterPatternState m_state;
 
    private bool m_isBossPattern;

    public void InitialisePattern(ShooterBaseWave wave)
    {
        m_wave = wave;
        // A boss pattern already has its list and boss filled in by SetMonster.
        if (!m_isBossPattern)
        {
            m_livingMonsters = new List<ShooterMonster>();
            for (int i = 0; i < Monsters.Count; i += 1)
            {
                ShooterMonster mons = AddMonster(Monsters[i]);
                mons.IsInvulnerable = Monsters[i].Shielded;
                if (Monsters[i].IsBoss)
                {
                    // When a boss inside a regular pattern dies, every other monster in the
                    // pattern is removed.
                    mons.OnMonsterKilled += OnBossKilled;
                }
                mons.Initialise();
                mons.Direction = GlobalDirection;
                mons.Speed = GlobalSpeed;

                // With linked direction, any monster that changes course pushes its new direction
                // to all the others.
                if (LinkedDirection)
                {
                    mons.OnChangeDirection = OnChangeDirection;
                }
            }
        }

        m_state = ShooterPatternState.INTRO;
        // The coroutine runs on the board because this class is not a MonoBehaviour.
        ShooterBoard.Instance.StartCoroutine(EnterCoroutine());
    }

    public void HideMobs()
    {
        foreach (ShooterMonster mons in m_livingMonsters)
        {
            if (mons != null)
            {
                mons.gameObject.SetActive(false);
            }
        }
    }

    public void OnChangeDirection(ShooterMonster streum)
    {
        foreach (ShooterMonster mons in m_livingMonsters)
        {
            mons.Direction = streum.Direction;
        }
    }

    private IEnumerator EnterCoroutine()
    {
        float localProgression = 0f;

        for (int i = 0; i < m_livingMonsters.Count; i += 1)
        {
            m_livingMonsters[i].SetHittable(false);
            m_livingMonsters[i].transform.localScale = Vector3.one * 0.5f;
            // sharedMaterial is changed, so every renderer that uses the same material shows the
            // tint.
            m_livingMonsters[i].Visual.GetComponent<MeshRenderer>().sharedMaterial.SetColor("_CustomColorMultiplier", new Color(1f, 1f, 1f, 0.5f));
        }
        while (localProgression < 1f)
        {
            // At a local time factor of 1, the slide-in takes about one second.
            localProgression += Time.deltaTime * ShooterBoard.Instance.GetLocalDT();
            for (int i = 0; i < m_livingMonsters.Count; i += 1)
            {
                ShooterMonster mons = m_livingMonsters[i];
                // For example, Position.y 0.7 slides a monster from viewport y 1.65 down to 0.65;
                // x stays as spawned and z is set to 0.
                Vector3 firstPos = Camera.main.ViewportToWorldPoint(new Vector3(0f, Monsters[i].Position.y - 0.05f, 0f));
                Vector3 secondPos = Camera.main.ViewportToWorldPoint(new Vector3(0f, Monsters[i].Position.y + 0.95f, 0f));
                mons.transform.position = new Vector3(mons.transform.position.x, Mathf.Lerp(secondPos.y, firstPos.y, localProgression), 0f);
            }
            yield return new WaitForEndOfFrame();
        }
        for (int i = 0; i < m_livingMonsters.Count; i += 1)
        {
            DOTween.Sequence()
                .Append(m_livingMonsters[i].transform.DOScale(Vector3.one, 0.3f))
                .Append(m_livingMonsters[i].Visual.GetComponent<MeshRenderer>().sharedMaterial.DOFade(1f, "_CustomColorMultiplier", 0.3f))
            .Play();
        }
        // Monsters become hittable after 0.3 s, while the fade half of each 0.6 s tween sequence
        // is still playing.
        yield return new WaitForSeconds(0.3f);
        m_state = ShooterPatternState.RUNNING;
        foreach (ShooterMonster mons in m_livingMonsters)
        {
            mons.SetHittable(true);
        }
    }

    public void Advance(float dt)
    {
        if(m_state == ShooterPatternState.INTRO)
        {
            return;
        }

        // Iterating backwards lets RemoveAt drop monsters without skipping any; Unity's null check
        // catches destroyed objects.
        for (int i = m_livingMonsters.Count - 1; i >= 0; i -= 1)
        {
            ShooterMonster mons = m_livingMonsters[i];
            if(mons == null)
            {
                m_livingMonsters.RemoveAt(i);
                continue;
            }
            m_livingMonsters[i].Advance(dt);
        }
        if (m_livingMonsters.Count == 0)
        {
            m_wave.OnPatternFinished();
        }
    }

    public void SetMonster(ShooterMonster boss)
    {
        m_isBossPattern = true;
        m_livingMonsters = new List<ShooterMonster>();
        ShooterMonsterSpawnInfo info = new ShooterMonsterSpawnInfo();
        Monsters = new List<ShooterMonsterSpawnInfo>();
        Monsters.Add(info);
        // Assigning to a Vector2 drops the 6 in z, leaving the boss's slot at viewport (0.5, 0.8).
        info.Position = new Vector3(0.5f, 0.8f, 6.0f);
        boss.OnMonsterKilled += ShooterGameHandler.Instance.OnMonsterKilled;
        m_livingMonsters.Add(boss);
        boss.Initialise();
        Bounds valueBounds = boss.GetComponent<BoxCollider2D>().bounds;
        // The boss starts half a viewport above its slot, then is pushed 6 units deeper.
        boss.transform.position = Camera.main.ViewportToWorldPoint(info.Position + new Vector2(0f, 0.5f)) + new Vector3(0f, 0f, 6f);
    }

    private void OnBossKilled()
    {
        foreach (ShooterMonster mons in m_livingMonsters)
        {
            if (mons != null)
            {
                mons.RemoveMonster();
            }
        }
    }

    private ShooterMonster AddMonster(ShooterMonsterSpawnInfo info)
    {
        GameObject newMonsterObject = null;
        if (info.IsBoss)
        {
            // MonsterId indexes the boss or regular prefab list, depending on IsBoss.
            newMonsterObject = ShooterBoard.Instance.BossesPrefab[info.MonsterId];
        }
        else
        {
            newMonsterObject = ShooterBoard.Instance.MonstersPrefab[info.MonsterId];
        }
        GameObject internal_object = UnityEngine.Object.Instantiate(newMonsterObject);
        ShooterMonster mons = internal_object.GetComponent<ShooterMonster>();
        mons.OnMonsterKilled += ShooterGameHandler.Instance.OnMonsterKilled;
        m_livingMonsters.Add(mons);
        Bounds valueBounds = internal_object.GetComponent<BoxCollider2D>().bounds;
        // The z of 6 is the distance from the camera used by the viewport conversion.
        internal_object.transform.position = Camera.main.ViewportToWorldPoint(new Vector3(info.Position.x, info.Position.y + 0.5f, 6.0f));
        internal_object.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, info.Rotation));
        return mons;
    }

    public int CompareTo(ShooterPattern other)
    {
        // Subtracting gives ascending order, so List.Sort puts the easiest patterns first.
        return Difficulty - other.Difficulty;
    }
}
