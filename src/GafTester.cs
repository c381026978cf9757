/*
 * A MonoBehaviour with an empty constructor and an empty LaunchTest; warning 0618 is suppressed.
 */
using UnityEngine;

#pragma warning disable 0618

public class GafTester : MonoBehaviour
{
	
	public GafTester()
    {
	}
	
	public void LaunchTest()
    {
	}
}
