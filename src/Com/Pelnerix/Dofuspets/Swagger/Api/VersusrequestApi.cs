using System.Collections.Generic;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using IO.Swagger.Client;
using RestSharp;

namespace Com.Pelnerix.Dofuspets.Swagger.Api
{
  /// <summary>
  /// REST calls of IVersusrequestApi: each method is one route (verb and path on the line of the call),
  /// scalar arguments go in the query string, bodies as JSON.
  /// </summary>
  public class VersusrequestApi : IVersusrequestApi
  {
    public VersusrequestApi(ApiClient apiClient)
    {
      ApiClient = apiClient;
    }

    public ApiClient ApiClient { get; set; }

    public VersusRequest Create(string account, int? game, long? score, long? gold)
    {
      return ApiClient.CallApi<VersusRequest>("/versus/request/create", Method.POST, new Dictionary<string, object> { { "account", account }, { "game", game }, { "score", score }, { "gold", gold } });
    }

    public void Delete(string uid)
    {
      ApiClient.CallApi("/versus/request/delete", Method.POST, new Dictionary<string, object> { { "uid", uid } });
    }

    public List<VersusRequest> List()
    {
      return ApiClient.CallApi<List<VersusRequest>>("/versus/request/list", Method.GET, null);
    }
  }
}
