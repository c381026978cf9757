/*
 * Sends data events to the remote API only when the connection type is Online. It serializes the
 * event to JSON by its JsonProperty names and passes the event's EventId along with it. Success
 * and failure are only logged.
 */
using Newtonsoft.Json;
using UnityEngine;

public class DataAnalyzeManager
{
	public static readonly DataAnalyzeManager Instance = new DataAnalyzeManager();

	public void Send(DataEvent data)
	{
		if (ConnectionType.Instance.Type != ConnectionType.CType.Online) return;

		var json = JsonConvert.SerializeObject(data);

		PelnerixApi.Instance.GameSendEvent(data.EventId(), json)
							   .OnSuccess(() =>
							   {
									Debug.Log("[DATA EVENT] Sent : " + data.GetType() + json);
							   })
							   .OnError(e =>
							   {
									Debug.LogWarning("[DATA EVENT] Error : " + data.GetType() + json + " => " + e);
							   })
							   .Call();
	}
}
