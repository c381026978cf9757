/*
 * A debug overlay showing the current monster speed and fire-rate range. It removes itself unless
 * the DebugMode preference is nonzero.
 */
using UnityEngine;
using UnityEngine.UI;


public class InvaderDebugUI : MonoBehaviour {

	public Text SpeedText;

	private void Start ()
	{
		// GetInt returns 0 for a missing key, so the overlay is removed by default.
		if (PlayerPrefs.GetInt("DebugMode") == 0)
		{
            Destroy(gameObject);
        }
	}

	private void Update ()
	{
	    SpeedText.text = "Speed = " + InvaderGameHandler.Instance.CurrentMonstersSpeed + "\nFireRate = " + InvaderGameHandler.Instance.ShootCoolDownMin + "~" + InvaderGameHandler.Instance.ShootCoolDownMax;
	}
}
