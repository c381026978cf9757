using System.Collections.Generic;
using Com.Pelnerix.Haapi.Swagger.Model;
using IO.Swagger.Client;
using RestSharp;

namespace Com.Pelnerix.Haapi.Swagger.Api {
    /// <summary>
    /// REST calls of the account API's Legals part: each method is one route (verb and path on
    /// the line of the call), arguments in the query string; answers come wrapped in RLegalsApi.
    /// </summary>
    public class LegalsApi {
        public LegalsApi(ApiClient apiClient) {
            ApiClient = apiClient;
        }

        public ApiClient ApiClient { get; set; }

        public RLegalsApi<LegalContent> Cgu(string lang, long? game) {
            IRestResponse response = ApiClient.CallApi("/Legals/Cgu", Method.GET, new Dictionary<string, object> { { "lang", lang }, { "game", game } });
            return new RLegalsApi<LegalContent>(response, (LegalContent) ApiClient.Deserialize(response.Content, typeof(LegalContent)));
        }
    }
}
