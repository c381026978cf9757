using System.Collections.Generic;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using IO.Swagger.Client;
using RestSharp;

namespace Com.Pelnerix.Dofuspets.Swagger.Api
{
  /// <summary>
  /// REST calls of IVersusresultApi: each method is one route (verb and path on the line of the call),
  /// scalar arguments go in the query string, bodies as JSON.
  /// </summary>
  public class VersusresultApi : IVersusresultApi
  {
    public VersusresultApi(ApiClient apiClient)
    {
      ApiClient = apiClient;
    }

    public ApiClient ApiClient { get; set; }

    public void Create(string request, long? score)
    {
      ApiClient.CallApi("/versus/result/create", Method.POST, new Dictionary<string, object> { { "request", request }, { "score", score } });
    }

    public void Delete(string uid)
    {
      ApiClient.CallApi("/versus/result/delete", Method.POST, new Dictionary<string, object> { { "uid", uid } });
    }

    public List<VersusResult> List()
    {
      return ApiClient.CallApi<List<VersusResult>>("/versus/result/list", Method.GET, null);
    }
  }
}
