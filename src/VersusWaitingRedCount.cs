/*
 * Every second, shows the number of pending versus requests as the badge count, and hides the
 * badge when there are none.
 */
using UnityEngine;

public class VersusWaitingRedCount : UiRedCount
{
	protected override void Awake()
	{
		base.Awake();
		InvokeRepeating(nameof(UpdateFlappy), 0, 1);
	}

	private void UpdateFlappy()
	{
		var invites = VersusRequestManager.Instance.Requests().Count;
				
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
