/// <summary>
/// Keeps one shared list of friend requests fetched from DofusPetsApi. Refresh replaces the list
/// contents on success and leaves them untouched on error. Either way the optional callback runs
/// afterwards, so callers can chain UI updates after Refresh.
/// </summary>
public class FriendsManager
{
    #region Public Properties
    public static readonly FriendsManager Instance = new FriendsManager();
    #endregion

    #region Private attributes
    private readonly System.Collections.Generic.List<Com.Pelnerix.Dofuspets.Swagger.Model.Friend> _requests = new System.Collections.Generic.List<Com.Pelnerix.Dofuspets.Swagger.Model.Friend>();
    #endregion

    #region Public methods

    /// <summary>
    /// Returns the live list itself, not a copy, so a reference held by a caller reflects later
    /// Refresh and Clear results.
    /// </summary>
    public System.Collections.Generic.List<Com.Pelnerix.Dofuspets.Swagger.Model.Friend> Requests()
    {
        return _requests;
    }

    public void Refresh(System.Action callback = null)
    {
        UnityEngine.Debug.Log("Refresh friend requests");
        DofusPetsApi.Instance.FriendsRequests()
            .OnSuccess((System.Collections.Generic.List<Com.Pelnerix.Dofuspets.Swagger.Model.Friend> result) =>
            {
                // Clearing before AddRange makes a successful result replace the previous requests
                // instead of appending to them.
                Clear();
                _requests.AddRange(result);
                if (callback != null)
                {
                    callback();
                }
            })
            .OnError((IO.Swagger.Client.ApiException e) =>
            {
                UnityEngine.Debug.LogWarning("Unable to load Friend requests : " + e.ErrorCode + " > " + e.ErrorContent);
                if (callback != null)
                {
                    callback();
                }
            })
            .Call();
    }

    public void Clear()
    {
        _requests.Clear();
    }
    #endregion
}
