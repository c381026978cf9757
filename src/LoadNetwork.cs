/*
 * Runs the online startup as a chain of asynchronous API calls, each started from the previous
 * call's success handler, so the order is fixed: Pelnerix account, DofusPets account,
 * reconciliation with the local save, pet fetch, pet reconciliation, then GoToMain. The public
 * actions are invoked without null checks, so each one must be assigned before Start.
 */
using System;
using System.Linq;
using com.evlefen.LocalSave;
using Com.Pelnerix.Dofuspets.Swagger.Api;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using Com.Pelnerix.Haapi.Swagger.Api;
using Com.Pelnerix.Haapi.Swagger.Model;
using IO.Swagger.Client;
using UnityEngine;
using Account = Com.Pelnerix.Dofuspets.Swagger.Model.Account;

public class LoadNetwork
{
	public Action GoToEggCreation;
	public Action GoToMain;
	public Action GoToLogin;
	public Action OnNoNetwork;

	public void Start()
	{
		Debug.Log("[LOAD NETWORK] Pelnerix AccountGet");
		ConnectionType.Instance.Type = ConnectionType.CType.Online;
		PelnerixApi.Instance.AccountGet()
			.OnSuccess(AccountGet)
			.OnError(AccountGetError)
			.Call();
	}

	public void AccountGet(RAccountApi<Com.Pelnerix.Haapi.Swagger.Model.Account> account)
	{
		Debug.Log("[LOAD NETWORK] DofusPets AccountGet");
		PelnerixAccount.Instance.FromNetwork(account.Data);
		DofusPetsApi.Instance.AccountGet()
			.OnSuccess(DrarovioGet)
			.OnError(AccountGetError)
			.Call();
	}

	/// <summary>
	/// The network account wins unless the local save has the same Uid, a non-empty item list and a
	/// strictly later SaveDate. When the dates are equal, the network copy is used.
	/// </summary>
	private void DrarovioGet(Account account)
	{
		Debug.Log("[LOAD NETWORK] DrarovioGet");
		PbLocalSave.Types.PbAccount localAccount = LocalSaveManager.LoadAccount();
		if (localAccount == null)
		{
			User.Instance.FromNetwork(account);
		}
		else if (localAccount.Uid != account.Uid)
		{
			User.Instance.FromNetwork(account);
		}
		else
		{
			PbLocalSave.Types.DEPRECATED_PbInventory inventory = LocalSaveManager.LoadLocalInventory();
			var items = (inventory != null) ?
					inventory.DEPRECATEDItems.Select(InventoryUtils.SerializedItem).ToList() :
					localAccount.Items.Select(InventoryUtils.SerializedItem).ToList();

			if (items.IsEmpty())
			{
				User.Instance.FromNetwork(account);
			}
			else
			{
				// A missing or empty SaveDate becomes DateTime.MinValue, so any dated copy beats
				// an undated one. DateTime.Parse uses the current culture and throws on text it
				// cannot parse.
				DateTime localDate = !string.IsNullOrEmpty(localAccount.SaveDate) ? DateTime.Parse(localAccount.SaveDate) : DateTime.MinValue;
				DateTime netwrokDate = !string.IsNullOrEmpty(account.SaveDate) ? DateTime.Parse(account.SaveDate) : DateTime.MinValue;

				if (localDate > netwrokDate)
				{
					User.Instance.FromLocal(localAccount, items);
				}
				else
				{
					User.Instance.FromNetwork(account);
				}
			}
		}
		// Whichever account was chosen is written back locally before the pet is requested.
		SaveManager.Instance.SaveAccount();
		AchievementManager.Instance.gameObject.SetActive(true);
		GardenMissionManager.Instance.Refresh();
		DofusPetsApi.Instance.DrarovioGet()
			.OnSuccess(StartGame)
			.OnError(DrarovioGetError)
			.Call();
	}

	/// <summary>
	/// Handles failures from both account calls. Error code 0 is treated as no connection. Any
	/// other code shows the code number in a box that leads to the login screen.
	/// </summary>
	private void AccountGetError(ApiException e)
	{
		Debug.Log("[LOAD NETWORK] Login");
		if (e.ErrorCode == 0)
		{
			OnNoNetwork.Invoke();
		}
		else
		{
			UiMessageBoxController box = MessageBox2.Instance.Create();
			box.Message.text = TranslationBase.Instance.GetTranslationFor("LoadingError") + " (" + e.ErrorCode + ")";
			box.SetDefaultButton(UiMessageBoxController.Color.Red, TranslationBase.Instance.GetTranslationFor("OK"), () =>
			{
				GoToLogin.Invoke();
			});
			box.ScrollIn();
		}
	}

	/// <summary>
	/// Reconciles the pet with the same rules as the account: the local pet is used only with a
	/// matching Uid and a strictly later SaveDate. No item check applies here.
	/// </summary>
	private void StartGame(Drarovio pet)
	{
		Debug.Log("[LOAD NETWORK] StartGame");
		PetData petData = new PetData();
		var savePet = LocalSaveManager.LoadPet();
		if (savePet == null)
		{
			petData.FromNetwork(pet);
		}
		else if (savePet.Uid != pet.Uid)
		{
			petData.FromNetwork(pet);
		}
		else
		{
			DateTime localDate = !string.IsNullOrEmpty(savePet.SaveDate) ? DateTime.Parse(savePet.SaveDate) : DateTime.MinValue;
			DateTime netwrokDate = !string.IsNullOrEmpty(pet.SaveDate) ? DateTime.Parse(pet.SaveDate) : DateTime.MinValue;

			if (localDate > netwrokDate)
			{
				petData.FromLocal(savePet);
			}
			else
			{
				petData.FromNetwork(pet);
			}
		}
		GameHandler.Instance.SetPetData(petData);
		GameHandler.Instance.ReplayPet = true;
		GoToMain.Invoke();
	}

	/// <summary>
	/// A 404 means the server has no pet, which leads to egg creation. Every other error is routed
	/// to OnNoNetwork.
	/// </summary>
	private void DrarovioGetError(ApiException e)
	{
		Debug.Log("[LOAD NETWORK] StartEggCreation");
		if (e.ErrorCode == 404)
		{
			GoToEggCreation.Invoke();
		}
		else
		{
			OnNoNetwork.Invoke();
		}
	}
}
