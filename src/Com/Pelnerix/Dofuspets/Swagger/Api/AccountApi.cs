using System.Collections.Generic;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using IO.Swagger.Client;
using RestSharp;

namespace Com.Pelnerix.Dofuspets.Swagger.Api
{
  /// <summary>
  /// REST calls of IAccountApi: each method is one route (verb and path on the line of the call),
  /// scalar arguments go in the query string, bodies as JSON.
  /// </summary>
  public class AccountApi : IAccountApi
  {
    public AccountApi(ApiClient apiClient)
    {
      ApiClient = apiClient;
    }

    public ApiClient ApiClient { get; set; }

    public Account Get(string account)
    {
      return ApiClient.CallApi<Account>("/account/get", Method.GET, new Dictionary<string, object> { { "account", account } });
    }

    public void Save(Account body)
    {
      ApiClient.CallApi("/account/save", Method.POST, null, body);
    }
  }
}
