using System.Collections.Generic;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using IO.Swagger.Client;
using RestSharp;

namespace Com.Pelnerix.Dofuspets.Swagger.Api
{
  /// <summary>
  /// REST calls of IIncubatorApi: each method is one route (verb and path on the line of the call),
  /// scalar arguments go in the query string, bodies as JSON.
  /// </summary>
  public class IncubatorApi : IIncubatorApi
  {
    public IncubatorApi(ApiClient apiClient)
    {
      ApiClient = apiClient;
    }

    public ApiClient ApiClient { get; set; }

    public Incubator Create(string name, string date, int? breed, int? type)
    {
      return ApiClient.CallApi<Incubator>("/incubator/create", Method.POST, new Dictionary<string, object> { { "name", name }, { "date", date }, { "breed", breed }, { "type", type } });
    }

    public List<Incubator> List()
    {
      return ApiClient.CallApi<List<Incubator>>("/incubator/list", Method.GET, null);
    }

    public void MissionFinish(string uid)
    {
      ApiClient.CallApi("/incubator/finish", Method.POST, new Dictionary<string, object> { { "uid", uid } });
    }
  }
}
