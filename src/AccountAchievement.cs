/*
 * Data event describing an achievement's rewards in kamas, gems, tokens and an article, tagged
 * with the account id that PelnerixAccount returns when the event is constructed.
 */
using Newtonsoft.Json;

public class AccountAchievement : DataEvent
{
    [JsonProperty("achievement_id")]
    public int AchievementId;

    [JsonProperty("kamas_quantity")]
    public int KamasQuantity;

    [JsonProperty("gems_quantity")]
    public int GemsQuantity;

    [JsonProperty("article_id")]
    public int ArticleId;

    [JsonProperty("token_quantity")]
    public int TokenQuantity;

    [JsonProperty("account_id")]
    public readonly long AccountId = PelnerixAccount.Instance.Id();

    public int EventId()
    {
        return 654;
    }
}
