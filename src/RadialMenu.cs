/*
 * Does nothing at runtime, since both Start and Update are empty.
 */
using UnityEngine;

public class RadialMenu : MonoBehaviour {

	void Start ()
    {
	}
	
	void Update ()
    {

    }
}
