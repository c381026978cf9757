using System.Collections.Generic;
using Com.Pelnerix.Haapi.Swagger.Model;
using IO.Swagger.Client;
using RestSharp;

namespace Com.Pelnerix.Haapi.Swagger.Api {
    /// <summary>
    /// REST calls of the account API's Kard part: each method is one route (verb and path on
    /// the line of the call), arguments in the query string; answers come wrapped in RKardApi.
    /// </summary>
    public class KardApi {
        public KardApi(ApiClient apiClient) {
            ApiClient = apiClient;
        }

        public ApiClient ApiClient { get; set; }

        public RKardApi<KardTicket> ConsumeByCode(string code, string lang) {
            IRestResponse response = ApiClient.CallApi("/Kard/ConsumeByCode", Method.POST, new Dictionary<string, object> { { "code", code }, { "lang", lang } });
            return new RKardApi<KardTicket>(response, (KardTicket) ApiClient.Deserialize(response.Content, typeof(KardTicket)));
        }
    }
}
