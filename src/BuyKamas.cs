/*
 * Data event for buying kamas with gems, giving the kamas received and the gems spent.
 */
using Newtonsoft.Json;

public class BuyKamas : DataEvent
{
    [JsonProperty("buy_kamas_quantity")]
    public int KamaQty;

    [JsonProperty("spend_gems_quantity")]
    public int HardPrice;

    [JsonProperty("account_id")]
    public readonly long AccountId = PelnerixAccount.Instance.Id();

    public int EventId()
    {
        return 627;
    }
}
