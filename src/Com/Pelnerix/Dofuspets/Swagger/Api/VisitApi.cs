using System.Collections.Generic;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using IO.Swagger.Client;
using RestSharp;

namespace Com.Pelnerix.Dofuspets.Swagger.Api
{
  /// <summary>
  /// REST calls of IVisitApi: each method is one route (verb and path on the line of the call),
  /// scalar arguments go in the query string, bodies as JSON.
  /// </summary>
  public class VisitApi : IVisitApi
  {
    public VisitApi(ApiClient apiClient)
    {
      ApiClient = apiClient;
    }

    public ApiClient ApiClient { get; set; }

    public PetVisit Get(string pet)
    {
      return ApiClient.CallApi<PetVisit>("/visit/get", Method.GET, new Dictionary<string, object> { { "pet", pet } });
    }

    public PetLikeLadder Ladder()
    {
      return ApiClient.CallApi<PetLikeLadder>("/visit/ladder", Method.GET, null);
    }

    public void Like(string pet)
    {
      ApiClient.CallApi("/visit/like", Method.POST, new Dictionary<string, object> { { "pet", pet } });
    }

    public PetLikeRandom Random()
    {
      return ApiClient.CallApi<PetLikeRandom>("/visit/random", Method.GET, null);
    }
  }
}
