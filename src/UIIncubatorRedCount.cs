/*
 * A red counter badge that shows how many incubators have finished, checked once a second from
 * Awake and hidden when that number is zero.
 */
using System.Linq;

public class UIIncubatorRedCount : UiRedCount
{
	protected override void Awake()
	{
		base.Awake();
		InvokeRepeating("UpdateFlappy", 0, 1);
	}
	private void UpdateFlappy()
	{
		var incubators = IncubatorManager.Instance.Incubators();
		int count = incubators.Count(i => i.Ended());
		if (count <= 0)
		{
			Cg.alpha = 0;
			return;
		}
		Cg.alpha = 1;

		Count = count;
	}
} 
