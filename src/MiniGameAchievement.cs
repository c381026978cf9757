/*
 * Data event for progress on a mini game achievement. The account and pet ids are read from the
 * current account and pet when the event is constructed.
 */
using Newtonsoft.Json;

public class MiniGameAchievement : DataEvent
{
	[JsonProperty("mini_game_id")]
	public int Game;

	[JsonProperty("achievement_id")]
	public int Achievement;

	[JsonProperty("achievement_completion")]
	public float Completion;

	[JsonProperty("account_id")]
	public readonly long AccountId = PelnerixAccount.Instance.Id();

	[JsonProperty("pet_id")]
	public readonly string PetId = GameHandler.Instance.PetDataController.Uid;

	public int EventId()
	{
		return 622;
	}
}
