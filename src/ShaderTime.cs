/*
 * Each frame, for every renderer, sets a float _Speed_j for each Speeds entry j through one shared
 * property block.
 */
using UnityEngine;

public class ShaderTime : MonoBehaviour 
{
	public Renderer[] Renderers;
	public Vector2[] Speeds;

	MaterialPropertyBlock _prop;
	void Awake()
	{
		_prop = new MaterialPropertyBlock();
	}

	void Update () {
		var time = Time.timeSinceLevelLoad;
		for (int i = 0; i < Renderers.Length; i++) {
			var renderer = Renderers [i];
			
			renderer.GetPropertyBlock (_prop);
			for (int j = 0; j < Speeds.Length; j++) {
				var speed = Speeds [j];
				// The value is (time × x) % y; example: time 7 and speed (2, 5) give 14 % 5 = 4.
				_prop.SetFloat ("_Speed_" + j, time * speed.x%speed.y);
			}
			renderer.SetPropertyBlock (_prop);
		}
	}
}
