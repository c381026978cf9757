/*
 * An empty MonoBehaviour: the constructor and every method have empty bodies.
 */
using UnityEngine.Serialization;



using UnityEngine;




public class CameraOverlayController : MonoBehaviour {	
	public CameraOverlayController()
    {
	}
	
	private void Start()
    {
	}
	
	private void testRot()
    {
	}
	
	private void Update()
    {
	}
	public void SwitchCamera()
    {
	}
	
}
