using UnityEngine;

public class InfiniteJumpFan : MonoBehaviour
{
	public float RotationSpeed;
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Adds RotationSpeed degrees per second to the current z angle.
		transform.rotation = Quaternion.Euler(0f, 0f, transform.rotation.eulerAngles.z + RotationSpeed*Time.deltaTime);
	}
}
