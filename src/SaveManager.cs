using System;
using UnityEngine;

/// <summary>
/// Saves the account and the current pet: always to the local save, and to the server too when
/// playing online. Both copies carry the same save date, which LoadNetwork compares.
/// </summary>
public class SaveManager
{
    public static readonly SaveManager Instance = new SaveManager();

    /// <summary>
    /// Turned off before the user is reset (sign-out, session lost), so an emptied account is not
    /// written over the saved one; User.FromLocal and User.FromNetwork turn it back on.
    /// </summary>
    public bool SaveEnabled = true;

    private SaveManager()
    {
    }

    public void SaveAccount()
    {
        if (!SaveEnabled)
            return;

        var account = User.Instance.ToLocal();
        LocalSaveManager.SaveAccount(account);
        LocalSaveManager.DeleteLocalInventory();

        if (ConnectionType.Instance.Type != ConnectionType.CType.Online)
            return;

        DofusPetsApi.Instance.AccountSave(User.Instance.ToNetwork(account.SaveDate))
            .OnError(e => Debug.LogWarning("[SAVE] Account not saved on the server: " + e.ErrorCode))
            .Call();
    }

    /// <summary>
    /// Saves the pet of GameHandler, dated now: on load, the pet lives the time passed since.
    /// </summary>
    public void SavePet()
    {
        if (!SaveEnabled)
            return;

        var gameHandler = GameHandler.Instance;
        if (gameHandler == null || gameHandler.PetDataController == null || gameHandler.PetDataController.PetData == null)
            return;

        var petData = gameHandler.PetDataController.PetData;
        petData.SaveDate = DateTime.Now;
        LocalSaveManager.SavePet(petData.ToLocal());

        if (ConnectionType.Instance.Type != ConnectionType.CType.Online)
            return;

        DofusPetsApi.Instance.DrarovioSave(petData.ToNetwork())
            .OnError(e => Debug.LogWarning("[SAVE] Pet not saved on the server: " + e.ErrorCode))
            .Call();
    }
}
