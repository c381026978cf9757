using System.Collections.Generic;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using IO.Swagger.Client;
using RestSharp;

namespace Com.Pelnerix.Dofuspets.Swagger.Api
{
  /// <summary>
  /// REST calls of IGardenApi: each method is one route (verb and path on the line of the call),
  /// scalar arguments go in the query string, bodies as JSON.
  /// </summary>
  public class GardenApi : IGardenApi
  {
    public GardenApi(ApiClient apiClient)
    {
      ApiClient = apiClient;
    }

    public ApiClient ApiClient { get; set; }

    public List<GardenPet> List()
    {
      return ApiClient.CallApi<List<GardenPet>>("/garden/list", Method.GET, null);
    }

    public void MissionAd(string uid)
    {
      ApiClient.CallApi("/garden/mission/ad", Method.POST, new Dictionary<string, object> { { "uid", uid } });
    }

    public GardenMission MissionCreate(string pet, string type)
    {
      return ApiClient.CallApi<GardenMission>("/garden/mission/create", Method.POST, new Dictionary<string, object> { { "pet", pet }, { "type", type } });
    }

    public void MissionDelete(string uid)
    {
      ApiClient.CallApi("/garden/mission/delete", Method.POST, new Dictionary<string, object> { { "uid", uid } });
    }

    public void MissionFinish(string uid)
    {
      ApiClient.CallApi("/garden/mission/finish", Method.POST, new Dictionary<string, object> { { "uid", uid } });
    }

    public List<GardenMission> MissionList()
    {
      return ApiClient.CallApi<List<GardenMission>>("/garden/mission/list", Method.GET, null);
    }
  }
}
