/*
 * Animates a waiting indicator: every 0.3 seconds ComputingFeedback shows the next count of ". "
 * groups, cycling 0, 1, 2, 3.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class ShopOverlay : MonoBehaviour 
{
    public Text ComputingFeedback;

    float m_timer = 0.0f;
    /// <summary>
    /// Starting at 3 with the timer at 0 makes the first Update wrap to 0 and show an empty label.
    /// </summary>
    int m_pointCout = 3;

	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update ()
	{
	    m_timer -= Time.deltaTime;
	    if (m_timer < 0.0f)
	    {
	        m_timer = 0.3f;

	        ++m_pointCout;

	        if (m_pointCout > 3)
	        {
	            m_pointCout = 0;
	        }

            StringBuilder builder = new StringBuilder();
	        for (int i = 0; i < m_pointCout; i++)
	        {
	            builder.Append(". ");
	        }

            ComputingFeedback.text = builder.ToString();
	    }
	}
}
