/*
 * Bobs the object up and down around its starting position on a cosine wave, whose clock can
 * follow the board's local time factor.
 */
using UnityEngine;

public class BackgroundScroller : MonoBehaviour
{
    public float Amplitude;
    public float Frequency;
    public bool UseShooterDT = true;
    private float m_lifeTime;

    private Vector3 m_basePosition;
    // Use this for initialization

    void Start()
    {
        m_basePosition = transform.position;
    }

    // Update is called once per frame
    private void Update()
    {
        m_lifeTime += Time.deltaTime * (UseShooterDT  ? ShooterBoard.Instance.GetLocalDT() : 1f);
        // The offset is Amplitude*cos(Frequency*t), so at t=0 the object sits a full Amplitude
        // above its base.
        transform.position = m_basePosition + Vector3.up * Mathf.Cos(Frequency * m_lifeTime) * Amplitude;
    }
}
