using System.Collections.Generic;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using IO.Swagger.Client;
using RestSharp;

namespace Com.Pelnerix.Dofuspets.Swagger.Api
{
  /// <summary>
  /// REST calls of IBeautySeasonApi: each method is one route (verb and path on the line of the call),
  /// scalar arguments go in the query string, bodies as JSON.
  /// </summary>
  public class BeautySeasonApi : IBeautySeasonApi
  {
    public BeautySeasonApi(ApiClient apiClient)
    {
      ApiClient = apiClient;
    }

    public ApiClient ApiClient { get; set; }

    public Season Current()
    {
      return ApiClient.CallApi<Season>("/beautyseason/current", Method.GET, null);
    }

    public Season Get(string season)
    {
      return ApiClient.CallApi<Season>("/beautyseason/get", Method.GET, new Dictionary<string, object> { { "season", season } });
    }

    public Season GetByDate(int? year, int? week)
    {
      return ApiClient.CallApi<Season>("/beautyseason/date", Method.GET, new Dictionary<string, object> { { "year", year }, { "week", week } });
    }
  }
}
