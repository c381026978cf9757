using System.Collections.Generic;
using Com.Pelnerix.Haapi.Swagger.Model;
using IO.Swagger.Client;
using RestSharp;

namespace Com.Pelnerix.Haapi.Swagger.Api {
    /// <summary>
    /// REST calls of the account API's GameActionsAccount part: each method is one route (verb and path on
    /// the line of the call), arguments in the query string; answers come wrapped in RGameActionsAccountApi.
    /// </summary>
    public class GameActionsAccountApi {
        public GameActionsAccountApi(ApiClient apiClient) {
            ApiClient = apiClient;
        }

        public ApiClient ApiClient { get; set; }

        public RGameActionsAccountApi<List<GameActionsAccountAvailable>> AvailableWithApiKey(long? game) {
            IRestResponse response = ApiClient.CallApi("/GameActionsAccount/AvailableWithApiKey", Method.GET, new Dictionary<string, object> { { "game", game } });
            return new RGameActionsAccountApi<List<GameActionsAccountAvailable>>(response, (List<GameActionsAccountAvailable>) ApiClient.Deserialize(response.Content, typeof(List<GameActionsAccountAvailable>)));
        }
    }
}
