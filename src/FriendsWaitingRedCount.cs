/*
 * Polls the number of pending friend requests once per second and shows the badge with that count,
 * hiding it through alpha 0 when there are none.
 */
using Com.Pelnerix.Dofuspets.Swagger.Model;
using UnityEngine;

public class FriendsWaitingRedCount : UiRedCount
{
	protected override void Awake()
	{
		base.Awake();
		// The first call runs immediately. The method is found by its name string.
		InvokeRepeating("UpdateFlappy", 0, 1);
	}

	private void UpdateFlappy()
	{
		int count = FriendsManager.Instance.Requests().Count;

		if (count <= 0)
		{
			Cg.alpha = 0;
		}
		else
		{
			Cg.alpha = 1;
			Count = count;
		}
	}
}
