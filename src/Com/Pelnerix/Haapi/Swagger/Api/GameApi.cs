/*
 * Wraps the account API's game routes. StartSessionWithApiKey yields a session number as long?,
 * the type that EndSessionWithApiKey and SendEvent take as their session argument. Calls with an
 * answer keep the raw IRestResponse and let ApiClient deserialize its content into the wrapped
 * type. End and SendEvent drop the response.
 */
using System;
using System.Collections.Generic;
using Com.Pelnerix.Haapi.Swagger.Model;
using IO.Swagger.Client;
using RestSharp;

namespace Com.Pelnerix.Haapi.Swagger.Api {
    /// <summary>
    /// REST calls of the account API's Game part: each method is one route (verb and path on
    /// the line of the call), arguments in the query string; answers come wrapped in RGameApi.
    /// </summary>
    public class GameApi {
        public GameApi(ApiClient apiClient) {
            ApiClient = apiClient;
        }

        public ApiClient ApiClient { get; set; }

        public RGameApi<long?> StartSessionWithApiKey(long? accountSession, string server, string character, DateTime? date) {
            IRestResponse response = ApiClient.CallApi("/Game/StartSessionWithApiKey", Method.POST, new Dictionary<string, object> { { "accountSession", accountSession }, { "server", server }, { "character", character }, { "date", date } });
            // The content is read as a nullable long, so the wrapper carries that bare number
            // beside the raw response.
            return new RGameApi<long?>(response, (long?) ApiClient.Deserialize(response.Content, typeof(long?)));
        }

        public void EndSessionWithApiKey(long? session) {
            // The response is not kept, so this method gives its caller nothing to check.
            ApiClient.CallApi("/Game/EndSessionWithApiKey", Method.POST, new Dictionary<string, object> { { "session", session } });
        }

        public void SendEvent(long? game, long? session, long? eventId, string data, DateTime? date) {
            // Data is a plain string here, so any structured payload has to be serialized by the
            // caller first.
            ApiClient.CallApi("/Game/SendEvent", Method.POST, new Dictionary<string, object> { { "game", game }, { "session", session }, { "eventId", eventId }, { "data", data }, { "date", date } });
        }

        public RGameApi<List<GameFriendModel>> GameFriends() {
            IRestResponse response = ApiClient.CallApi("/Game/Friends", Method.GET, null);
            return new RGameApi<List<GameFriendModel>>(response, (List<GameFriendModel>) ApiClient.Deserialize(response.Content, typeof(List<GameFriendModel>)));
        }
    }
}
