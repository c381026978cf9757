using System.Collections;

/// <summary>
/// The game-specific part of a mini-game, reached by CommonMiniGameHandler through the component
/// on its SpecificMiniGameHandler object.
/// </summary>
public interface IMiniGameHandler
{
	void StartGame(int level);

	bool IsGameOver();

	/// <summary>
	/// Run as a coroutine; the end dialog or the retry offer comes once it has finished.
	/// </summary>
	IEnumerator OnGameOver(bool win);

	void Restart();

	void Clean();
}
