/*
 * Turns each account route into one call. The method puts its arguments in a name-to-value
 * dictionary and hands it, with the path and verb, to ApiClient.CallApi. For routes with a body
 * type, it deserializes the raw content into that type and wraps both. No status check happens
 * first, so Data is built from whatever content came back, and callers must read RestResponse for
 * the status.
 */
using System;
using System.Collections.Generic;
using Com.Pelnerix.Haapi.Swagger.Model;
using IO.Swagger.Client;
using RestSharp;

namespace Com.Pelnerix.Haapi.Swagger.Api {
    /// <summary>
    /// REST calls of the account API's Account part: each method is one route (verb and path on
    /// the line of the call), arguments in the query string; answers come wrapped in RAccountApi.
    /// </summary>
    public class AccountApi {
        public AccountApi(ApiClient apiClient) {
            ApiClient = apiClient;
        }

        /// <summary>
        /// Each method reads this property at call time, so setting it later changes where the
        /// following calls go.
        /// </summary>
        public ApiClient ApiClient { get; set; }

        public RAccountApi<Token> CreateToken(long? game) {
            // Deserialize returns object, so the cast throws InvalidCastException if another type
            // came back; a null result passes through as null Data.
            IRestResponse response = ApiClient.CallApi("/Account/CreateToken", Method.POST, new Dictionary<string, object> { { "game", game } });
            return new RAccountApi<Token>(response, (Token) ApiClient.Deserialize(response.Content, typeof(Token)));
        }

        public RAccountApi<Account> CreateGuest(long? game, string lang, string captcha, string partner) {
            IRestResponse response = ApiClient.CallApi("/Account/CreateGuest", Method.POST, new Dictionary<string, object> { { "game", game }, { "lang", lang }, { "captcha", captcha }, { "partner", partner } });
            return new RAccountApi<Account>(response, (Account) ApiClient.Deserialize(response.Content, typeof(Account)));
        }

        public void SignOffWithApiKey(long? session, string accountType, string clientType, string platform, string device, string partner, string deviceUid, DateTime? date) {
            // Returns nothing: the response is discarded, so callers cannot see its status.
            ApiClient.CallApi("/Account/SignOffWithApiKey", Method.POST, new Dictionary<string, object> { { "session", session }, { "accountType", accountType }, { "clientType", clientType }, { "platform", platform }, { "device", device }, { "partner", partner }, { "deviceUid", deviceUid }, { "date", date } });
        }

        public void SendDeviceInfos(long? session, string accountType, string clientType, string platform, string device, string partner, string deviceUid) {
            ApiClient.CallApi("/Account/SendDeviceInfos", Method.POST, new Dictionary<string, object> { { "session", session }, { "accountType", accountType }, { "clientType", clientType }, { "platform", platform }, { "device", device }, { "partner", partner }, { "deviceUid", deviceUid } });
        }

        public RAccountApi<Account> Account() {
            // Passes null instead of a parameter dictionary, since this route takes no arguments.
            IRestResponse response = ApiClient.CallApi("/Account/Account", Method.GET, null);
            return new RAccountApi<Account>(response, (Account) ApiClient.Deserialize(response.Content, typeof(Account)));
        }
    }
}
