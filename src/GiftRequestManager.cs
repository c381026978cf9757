/*
 * Keeps the account's available game actions returned by PelnerixApi.AvailableWithApiKey, dropping
 * any whose GameId is null. Refresh rebuilds the list on success, keeps the previous contents on
 * error, and invokes the callback either way. RemoveAction lets callers drop a single entry
 * locally without another request.
 */
using Com.Pelnerix.Haapi.Swagger.Api;
using Com.Pelnerix.Haapi.Swagger.Model;
using UnityEngine;

public class GiftRequestManager
{
    #region Public Properties
    public static readonly GiftRequestManager Instance = new GiftRequestManager();
    #endregion

    #region Private attributes
    private readonly System.Collections.Generic.List<GameActionsAccountAvailable> _gameActions = new System.Collections.Generic.List<GameActionsAccountAvailable>();
    #endregion

    #region Public methods

    public System.Collections.Generic.List<GameActionsAccountAvailable> GameActions()
    {
        return _gameActions;
    }

    public void Refresh(System.Action callback = null)
    {
        PelnerixApi.Instance.AvailableWithApiKey()
            .OnSuccess((RGameActionsAccountApi<System.Collections.Generic.List<GameActionsAccountAvailable>> result) =>
            {
                Clear();
                foreach (var gameAction in result.Data)
                {
                    // Entries without a GameId are skipped, so every stored action has a non-null
                    // GameId.
                    if (gameAction.GameId != null)
                    {
                        _gameActions.Add(gameAction);
                    }
                }
                if (callback != null)
                {
                    callback();
                }
            })
            .OnError((IO.Swagger.Client.ApiException e) =>
            {
                UnityEngine.Debug.LogWarning("Unable to load GameAction : " + e.ErrorCode + " > " + e.ErrorContent);
                if (callback != null)
                {
                    callback();
                }
            })
            .Call();
    }

    public void Clear()
    {
        _gameActions.Clear();
    }

    public void RemoveAction(GameActionsAccountAvailable giftPanelAction)
    {
        // List.Remove drops only the first entry equal to the argument and does nothing if none
        // matches.
        _gameActions.Remove(giftPanelAction);
    }
    #endregion
}
