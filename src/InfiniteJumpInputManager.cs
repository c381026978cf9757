using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Both methods are empty, so this component does nothing at runtime.
/// </summary>
public class InfiniteJumpInputManager : MonoBehaviour
{
    // Use this for initialization
    void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
