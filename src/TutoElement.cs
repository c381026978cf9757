/*
 * Marks a scene object for tutorials: Start registers it with Tutos under Key, and
 * GetPositionForShader returns its viewport position at z 0, halved.
 */
using UnityEngine;

public class TutoElement : MonoBehaviour {

    public string Key;

	// Use this for initialization
	void Start () 
    {
        Tutos.Instance.AddTutoElement(Key, this);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public Vector2 GetPositionForShader()
    {
        Vector3 pos = transform.position;
        Vector3 v0 = Camera.main.WorldToViewportPoint(new Vector3(pos.x, pos.y, 0));
        Debug.Log("Element pos = " + v0.ToString());
        Debug.Log("Element pos2 = " + new Vector2(v0.x / 2.0f, v0.y / 2.0f).ToString());
        // A point at the view centre, viewport (0.5, 0.5), returns (0.25, 0.25).
        return new Vector2(v0.x / 2.0f, v0.y / 2.0f);
    }
}
