using System.Collections.Generic;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using IO.Swagger.Client;
using RestSharp;

namespace Com.Pelnerix.Dofuspets.Swagger.Api
{
  /// <summary>
  /// REST calls of IVersusdominationApi: each method is one route (verb and path on the line of the call),
  /// scalar arguments go in the query string, bodies as JSON.
  /// </summary>
  public class VersusdominationApi : IVersusdominationApi
  {
    public VersusdominationApi(ApiClient apiClient)
    {
      ApiClient = apiClient;
    }

    public ApiClient ApiClient { get; set; }

    public List<Domination> Get(string account, int? game)
    {
      return ApiClient.CallApi<List<Domination>>("/versus/domination", Method.GET, new Dictionary<string, object> { { "account", account }, { "game", game } });
    }
  }
}
