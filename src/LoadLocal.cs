/*
 * Runs the offline startup path by marking the connection as offline and reading the account saved
 * on the device. With no saved account it asks for a name, builds a new account and moves on to
 * egg creation. With a saved account it loads the items into User, then loads the saved pet and
 * either starts the game or goes to egg creation. The two callbacks passed to the constructor are
 * the only ways this path leaves, apart from the return to the Login scene.
 */
using System;
using System.Linq;
using com.evlefen.LocalSave;
using UnityEngine;

public class LoadLocal
{
	private readonly Action _eggCreation;
	private readonly Action _gameCreation;

	public LoadLocal(Action gameCreation, Action eggCreation)
	{
		_gameCreation = gameCreation;
		_eggCreation = eggCreation;
	}

	public void Start()
	{
		Debug.Log("AccountLoad");
		ConnectionType.Instance.Type = ConnectionType.CType.Offline;
		PbLocalSave.Types.PbAccount account = LocalSaveManager.LoadAccount();
		if (account != null)
		{
			PbLocalSave.Types.DEPRECATED_PbInventory inventory = LocalSaveManager.LoadLocalInventory();
			// Items come from the separate deprecated inventory record whenever it exists, even if
			// the account also holds items, and come from the account's own list only when that
			// record is missing.
			var items = (inventory != null) ?
					inventory.DEPRECATEDItems.Select(InventoryUtils.SerializedItem).ToList() :
					account.Items.Select(InventoryUtils.SerializedItem).ToList();
			// An empty item list counts as an unusable save, so a message box sends the player
			// back to the Login scene and the early return skips the pet load.
			if (items.IsNotEmpty())
			{
				User.Instance.FromLocal(account, items);
			}
			else
			{
				UiMessageBoxController box = MessageBox2.Instance.Create();
				box.Message.text = TranslationBase.Instance.GetTranslationFor("VerifyConnection");
				box.AddButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("OK"), () =>
				{
					SceneHandler.Load("Scenes/Login");
				});
				box.ScrollIn();
				return;
			}
			// Reached only after the account and items were loaded into User.
			DrarovioGet();
		}
		else
		{
			AccountCreate();
		}
	}

	private void AccountCreate()
	{
		Debug.Log("AccountCreate");
		UiMessageBoxController box = MessageBox2.Instance.Create();
		box.Message.text = TranslationBase.Instance.GetTranslationFor("AccountCreateTitle");
		box.AddInput("name", TranslationBase.Instance.GetTranslationFor("AccountCreateField"), TranslationBase.Instance.GetTranslationFor("AccountCreatePlaceHolder"));
		// The callback runs only when the button is pressed, and sets a starting balance of 100
		// gold and 10 gems with an empty inventory. The account is saved before egg creation so
		// the next launch finds it.
		box.AddButton(UiMessageBoxController.Color.Green, TranslationBase.Instance.GetTranslationFor("OK"), () =>
		{
			User.Instance.Gold = 100;
			User.Instance.Gems = 10;
			User.Instance.Name = box.GetInput("name");
			Inventory.Instance.Initialize(new System.Collections.Generic.List<SerializedItem>());
			SaveManager.Instance.SaveAccount();
			_eggCreation.Invoke();
		});
		box.ScrollIn();
	}

	private void DrarovioGet()
	{
		Debug.Log("DrarovioGet");
		PbLocalSave.Types.PbPet pet = LocalSaveManager.LoadPet();
		if (pet != null)
		{
			StartGame(pet);
		}
		else
		{
			StartEggCreation();
		}
	}

	private void StartGame(PbLocalSave.Types.PbPet pet)
	{
		AchievementManager.Instance.gameObject.SetActive(true);
		Debug.Log("StartGame");
		PetData petData = new PetData();
		petData.FromLocal(pet);
		GameHandler.Instance.SetPetData(petData);
		// ReplayPet is set before the game callback fires.
		GameHandler.Instance.ReplayPet = true;
		_gameCreation.Invoke();
	}

	private void StartEggCreation()
	{
		Debug.Log("StartEggCreation");
		_eggCreation.Invoke();
	}
}
