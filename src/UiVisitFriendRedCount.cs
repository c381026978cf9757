/*
 * Every second, shows 10 minus User.Instance.Creeps as the badge count, and hides the badge at
 * zero or below.
 */
using UnityEngine;

public class UiVisitFriendRedCount : UiRedCount
{
	protected override void Awake()
	{
		base.Awake();
		InvokeRepeating(nameof(UpdateFlappy), 0, 1);
	}

	private void UpdateFlappy()
	{
		int invites = 10 - User.Instance.Creeps;
				
		if (invites <= 0)
		{			
			Cg.alpha = 0f;
		}
		else
		{
			Cg.alpha = 1f;
			Count = invites;
		}
	}
}
