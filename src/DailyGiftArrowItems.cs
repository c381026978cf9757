/*
 * A marker on the progress arrow that runs its action once when progress rises past its Percent.
 */
using UnityEngine;

public class DailyGiftArrowItems : MonoBehaviour
{
    public float Percent;
    public System.Action itemAction;
    private float m_previousPercent;

    // Use this for initialization
    private void Start ()
    {
    }
	
	// Update is called once per frame
	private void Update ()
    {
		
	}

    public void CheckReachPercent(float amount)
    {
        // Fires only on an upward crossing: with Percent 0.4, going from 0.35 to 0.42 fires, and
        // the next call from 0.42 does not.
        if(m_previousPercent < Percent && amount >= Percent)
        {
            OnReachPercent();
        }
        m_previousPercent = amount;
    }

    private void OnReachPercent()
    {
        if (itemAction != null)
        {
            itemAction();
        }
    }
}
