using System.Collections.Generic;
using Com.Pelnerix.Haapi.Swagger.Model;
using IO.Swagger.Client;
using RestSharp;

namespace Com.Pelnerix.Haapi.Swagger.Api {
    /// <summary>
    /// REST calls of the account API's Api part: each method is one route (verb and path on
    /// the line of the call), arguments in the query string; answers come wrapped in RApiApi.
    /// </summary>
    public class ApiApi {
        public ApiApi(ApiClient apiClient) {
            ApiClient = apiClient;
        }

        public ApiClient ApiClient { get; set; }

        public RApiApi<ApiKey> CreateApiKey(string login, string password, bool? longLifeToken, string otp, string shopKey, string lang, string country, string ip, string device, string currency, string paymentMode, string partner) {
            IRestResponse response = ApiClient.CallApi("/Api/CreateApiKey", Method.POST, new Dictionary<string, object> { { "login", login }, { "password", password }, { "longLifeToken", longLifeToken }, { "otp", otp }, { "shopKey", shopKey }, { "lang", lang }, { "country", country }, { "ip", ip }, { "device", device }, { "currency", currency }, { "paymentMode", paymentMode }, { "partner", partner } });
            return new RApiApi<ApiKey>(response, (ApiKey) ApiClient.Deserialize(response.Content, typeof(ApiKey)));
        }

        public RApiApi<ApiKey> RefreshApiKey(string refreshToken, bool? longLifeToken) {
            IRestResponse response = ApiClient.CallApi("/Api/RefreshApiKey", Method.POST, new Dictionary<string, object> { { "refreshToken", refreshToken }, { "longLifeToken", longLifeToken } });
            return new RApiApi<ApiKey>(response, (ApiKey) ApiClient.Deserialize(response.Content, typeof(ApiKey)));
        }
    }
}
