using UnityEngine;

/// <summary>
/// Follows the target upward only, so the view never goes back down when the pet falls.
/// </summary>
public class InfiniteJumpSmoothFollowCamera : MonoBehaviour
{
	public Transform Target;
	public float Smooth = 5f;

	void LateUpdate()
	{
		if (Target == null || !Target.gameObject.activeInHierarchy)
			return;

		Vector3 position = transform.position;
		float y = Mathf.Lerp(position.y, Target.position.y, Smooth * Time.deltaTime);
		if (y > position.y)
		{
			transform.position = new Vector3(position.x, y, position.z);
		}
	}
}
