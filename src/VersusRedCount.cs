/// <summary>
/// Every second, shows the combined count of pending versus requests and results, and hides the
/// counter through its canvas group alpha when that total is zero.
/// </summary>
public class VersusRedCount : UiRedCount
{
	protected override void Awake()
	{
		base.Awake();
		InvokeRepeating("UpdateFlappy", 0, 1);
	}

	private void UpdateFlappy()
	{
		var count = VersusRequestManager.Instance.Requests().Count +
					VersusResultManager.Instance.Results().Count;
		// When hidden, Count is left unchanged, since it is written only for a positive total.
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
