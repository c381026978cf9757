/*
 * Data event describing a finished mini game: its level, completion rate, score, kamas won and
 * bonuses used. It is tagged with the account id and pet id captured when the event is
 * constructed.
 */
using Newtonsoft.Json;

public class MiniGameEnd : DataEvent
{
	[JsonProperty("mini_game_id")]
	public int Game;

	[JsonProperty("mini_game_level")]
	public int Level;

	[JsonProperty("completion_rate")]
	public float Completion;

	[JsonProperty("score")]
	public int Score;

	[JsonProperty("win_kamas")]
	public int Kamas;

	[JsonProperty("bonus_used_quantity")]
	public int BonusCount;

	[JsonProperty("account_id")]
	public readonly long AccountId = PelnerixAccount.Instance.Id();

	[JsonProperty("pet_id")]
	public readonly string PetId = GameHandler.Instance.PetDataController.Uid;

	public int EventId()
	{
		return 621;
	}
}
