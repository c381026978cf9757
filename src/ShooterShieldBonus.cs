/*
 * Handles a shield's reaction to a hit. A classic shield is destroyed after half a second. A
 * freeze shield adds a chronometer to the board and drives the board's time factor through a timed
 * freeze, then removes itself.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

public class ShooterShieldBonus : MonoBehaviour
{
    public ShieldType type;

    public GameObject UiChronometer;
    bool m_destroying = false;
    float m_localProgression = 0.0f;

    private GameObject m_chronoGO;


    public void OnHit()
    {
        m_destroying = true;
        switch (type)
        {
            case ShieldType.CLASSIC:
                Destroy(this.gameObject, .5f);
                break;
            case ShieldType.FREEZE:
                GameObject shooterBoardGO = GameObject.Find("ShooterBoard");
                m_chronoGO = Instantiate(UiChronometer);
                m_chronoGO.transform.SetParent(shooterBoardGO.transform);
                m_chronoGO.transform.localScale = Vector3.one;
                break;
        }
    }

    // Update is called once per frame
    public void Update()
    {
        // Nothing happens before OnHit.
        if (m_destroying == false)
        {
            return;
        }

        switch (type)
        {
            case ShieldType.FREEZE:
                UpdateFreeze();
                break;
        }
    }

    /// <summary>
    /// Over four seconds, the board's time factor falls from 1 toward 0.1 in the first 0.3 seconds
    /// and holds at 0 until 2 seconds. It then rises as elapsed minus 2, reaching 1 at 3 seconds.
    /// At 4 seconds it resets to 1 and the chronometer and shield are destroyed. For example, at
    /// 0.2 seconds the factor is 0.4.
    /// </summary>
    private void UpdateFreeze()
    {
        m_localProgression += Time.deltaTime;
        if (m_localProgression < 0.3f)
        {
            ShooterBoard.Instance.SetDT( 1 - 3.0f * m_localProgression);
            
        } else if (m_localProgression >= 4.0f)
        {
            ShooterBoard.Instance.SetDT(1);
            GameObject.Destroy(m_chronoGO);
            Destroy(this.gameObject);
        }
        else if (m_localProgression > 2.0f)
        {
            ShooterBoard.Instance.SetDT(m_localProgression - 2.0f);
        }
        else
        {
            ShooterBoard.Instance.SetDT(0);
            
        }
    }
}
