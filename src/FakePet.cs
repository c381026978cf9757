/*
 * Singleton that, on start, enables its assigned pet animation handler and refreshes then resets
 * its static animation; duplicates destroy themselves.
 */
using UnityEngine;

public class FakePet : MonoBehaviour 
{
	[HideInInspector]
	public static FakePet Instance;

	public PetAnimationHandler PetAnimationHandler;
	void Awake()
	{
		if (Instance != null)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
	}

	void Start () 
	{
		PetAnimationHandler.Enabled = true;
		PetAnimationHandler.UpdateStaticAnim();
		PetAnimationHandler.ResetStaticAnim();
	}
	
	void Update () 
	{
	
	}
}
