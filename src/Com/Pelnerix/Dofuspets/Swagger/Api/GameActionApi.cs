using System.Collections.Generic;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using IO.Swagger.Client;
using RestSharp;

namespace Com.Pelnerix.Dofuspets.Swagger.Api
{
  /// <summary>
  /// REST calls of IGameActionApi: each method is one route (verb and path on the line of the call),
  /// scalar arguments go in the query string, bodies as JSON.
  /// </summary>
  public class GameActionApi : IGameActionApi
  {
    public GameActionApi(ApiClient apiClient)
    {
      ApiClient = apiClient;
    }

    public ApiClient ApiClient { get; set; }

    public void Consume(long? id)
    {
      ApiClient.CallApi("/gameaction/consume", Method.POST, new Dictionary<string, object> { { "id", id } });
    }

    public void Credit(int? game, int? breed, int? type)
    {
      ApiClient.CallApi("/gameaction/credit", Method.POST, new Dictionary<string, object> { { "game", game }, { "breed", breed }, { "type", type } });
    }

    public List<PetGameAction> List()
    {
      return ApiClient.CallApi<List<PetGameAction>>("/gameaction/list", Method.GET, null);
    }
  }
}
