/*
 * Links the game picker to the friend list. Selecting a game records it and passes it on to the
 * friend rows, and a create request from a friend row is checked against the pet's state before a
 * versus starts. A pet that is sleeping or frozen, or whose energy is below half the maximum
 * mini-game energy, gets a message box instead. StartVersus stores the opponent's account in the
 * game handler and then selects the current mini-game at the configured versus level.
 */
using Com.Pelnerix.Dofuspets.Swagger.Model;
using UnityEngine;

public class VersusCreatePanel : MonoBehaviour
{
	public VersusCreateGamePanel GamePanel;
	public VersusCreateFriendPanel FriendPanel;

	private MiniGame _currentGame;
	
	private void Awake()
	{
		GamePanel.OnGameSelected += (game) =>
		{
			_currentGame = game;
			FriendPanel.ChangeCurrentGame(_currentGame);
		};

		FriendPanel.OnCreateVersus += (friend) =>
		{
			// The threshold is half the maximum, so a maximum of 10 requires at least 5 energy.
			// The sleeping and frozen check comes first, so a sleeping pet gets that message even
			// when its energy is also low.
			var minEnergyToPlay = PetSettingsHandler.Instance.PetSettings.MiniGameEnergyMaxCount * 0.5f;
			var controller = GameHandler.Instance.PetDataController;
			if (controller.IsSleeping() || controller.IsFrozen())
			{
				OpenSleepingBox();
			}
			else if (controller.Energy < minEnergyToPlay)
			{
				OpenEnergyBox();
			}
			else
			{
				StartVersus(friend);
			}
		};
	}

	private static void OpenSleepingBox()
	{
		var petName = GameHandler.Instance.PetDataController.Name;
		var box = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
		// The pet's name is passed to the translation lookup along with the key.
		box.Message.text = TranslationBase.Instance.GetTranslationFor("NoPlayPetAsleep", petName);
		box.SetDefaultButton(
			UiMessageBoxController.Color.Red,
			TranslationBase.Instance.GetTranslationFor("OK"));
		box.ScrollIn();
	}

	private static void OpenEnergyBox()
	{
		var petName = GameHandler.Instance.PetDataController.Name;
		var box = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
		box.Message.text = TranslationBase.Instance.GetTranslationFor("TOO_TIRED_TO_PLAY", petName);
		box.SetDefaultButton(
			UiMessageBoxController.Color.Red,
			TranslationBase.Instance.GetTranslationFor("OK"));
		box.ScrollIn();
	}

	void StartVersus(Friend friend)
	{
		GameHandler.Instance.MiniGameVersusInfo = new MiniGameVersusInfo()
		{
			RequestedAccount = friend.Account,
		};
		
		// The requested opponent is stored first, then the game is selected by the panel's current
		// id at the versus level from the pet settings.
		GameHandler.Instance.SelectMiniGame(_currentGame.Id, PetSettingsHandler.Instance.PetSettings.VersusMiniGameLevel);
	}
}
