/*
 * Data event for buying an article, carrying its id and its price in both kamas and gems, plus the
 * account id.
 */
using Newtonsoft.Json;

public class BuyItem : DataEvent
{
    [JsonProperty("article_id")]
    public int ItemId;

    [JsonProperty("article_price_kamas")]
    public int SoftPrice;

    [JsonProperty("article_price_gems")]
    public int HardPrice;

    [JsonProperty("account_id")]
    public readonly long AccountId = PelnerixAccount.Instance.Id();

    public int EventId()
    {
        return 625;
    }
}
