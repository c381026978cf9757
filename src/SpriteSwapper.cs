/*
 * Cycles a SpriteRenderer through a sprite list, advancing one sprite each time a swapTime
 * countdown expires.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteSwapper : MonoBehaviour
{
    public List<Sprite> Sprites;
    public SpriteRenderer Renderer;
    public float swapTime = 0.1f;

    int m_swapIndex = 0;

    float m_swapTime = 0;

    public void Update()
    {
        m_swapTime -= Time.deltaTime;

        // The countdown starts at 0, so the first frame already swaps and shows index 1 first.
        if (m_swapTime < 0)
        {
            m_swapTime = swapTime;
            m_swapIndex = (m_swapIndex + 1) % Sprites.Count;
            Renderer.sprite = Sprites[m_swapIndex];
        }
    }
}
