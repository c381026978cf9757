/*
 * Holds the garden missions fetched from DofusPetsApi.GardenMissionList for the whole app. Refresh
 * uses the same pattern as the other managers: success replaces the list, failure logs and keeps
 * it, and the callback runs in both cases. NotificationManager reads this list to schedule the
 * mission-finished notification, so it uses whatever the last successful refresh stored.
 */
using System.Linq;

public class GardenMissionManager
{
    #region Public Properties

    public static readonly GardenMissionManager Instance = new GardenMissionManager();

    #endregion

    #region Private attributes

    private readonly System.Collections.Generic.List<Com.Pelnerix.Dofuspets.Swagger.Model.GardenMission> _missions = new System.Collections.Generic.List<Com.Pelnerix.Dofuspets.Swagger.Model.GardenMission>();

    #endregion

    #region Public methods

    public System.Collections.Generic.List<Com.Pelnerix.Dofuspets.Swagger.Model.GardenMission> Missions()
    {
        return _missions;
    }

    public int FinishCount()
    {
        // Counts the missions for which the Ended extension returns true; an empty list gives 0.
        return _missions.Count(mission => mission.Ended());
    }

    public void Refresh(System.Action callback = null)
    {
        UnityEngine.Debug.Log("Refresh garden missions");
        DofusPetsApi.Instance.GardenMissionList()
            .OnSuccess((System.Collections.Generic.List<Com.Pelnerix.Dofuspets.Swagger.Model.GardenMission> result) =>
            {
                Clear();
                _missions.AddRange(result);
                if (callback != null)
                {
                    callback();
                }
            })
            .OnError((IO.Swagger.Client.ApiException e) =>
            {
                UnityEngine.Debug.LogWarning("Unable to load garden missions : " + e.ErrorCode + " > " + e.ErrorContent);
                if (callback != null)
                {
                    callback();
                }
            })
            .Call();
    }

    public void Clear()
    {
        _missions.Clear();
    }
    #endregion
}
