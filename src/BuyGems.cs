/*
 * Data event recording how many gems the current account bought.
 */
using Newtonsoft.Json;

public class BuyGems : DataEvent
{
	[JsonProperty("buy_gems_quantity")]
	public int GemsQty;

	[JsonProperty("account_id")]
	public readonly long AccountId = PelnerixAccount.Instance.Id();

	public int EventId()
	{
		return 626;
	}
}
