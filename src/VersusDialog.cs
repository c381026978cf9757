/*
 * Destroys its own game object when the global back input fires, with the handler registered once
 * in Awake.
 */
using UnityEngine;

public class VersusDialog : MonoBehaviour
{
	private void Awake()
	{
		GlobalInputManager.Instance.OnBack(() =>
		{
			Destroy(gameObject);
		});
	}
}
