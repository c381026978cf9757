using System.Collections.Generic;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using IO.Swagger.Client;
using RestSharp;

namespace Com.Pelnerix.Dofuspets.Swagger.Api
{
  /// <summary>
  /// REST calls of IDrarovioApi: each method is one route (verb and path on the line of the call),
  /// scalar arguments go in the query string, bodies as JSON.
  /// </summary>
  public class DrarovioApi : IDrarovioApi
  {
    public DrarovioApi(ApiClient apiClient)
    {
      ApiClient = apiClient;
    }

    public ApiClient ApiClient { get; set; }

    public Drarovio Create(Creation body)
    {
      return ApiClient.CallApi<Drarovio>("/drarovio/create", Method.POST, null, body);
    }

    public void Delete(Drarovio body)
    {
      ApiClient.CallApi("/drarovio/delete", Method.DELETE, null, body);
    }

    public void DeletePost(Drarovio body)
    {
      ApiClient.CallApi("/drarovio/delete", Method.POST, null, body);
    }

    public Drarovio Get(string account)
    {
      return ApiClient.CallApi<Drarovio>("/drarovio/get", Method.GET, new Dictionary<string, object> { { "account", account } });
    }

    public Drarovio GetByUid(string pet)
    {
      return ApiClient.CallApi<Drarovio>("/drarovio/uid", Method.GET, new Dictionary<string, object> { { "pet", pet } });
    }

    public void Save(Drarovio body)
    {
      ApiClient.CallApi("/drarovio/save", Method.POST, null, body);
    }
  }
}
