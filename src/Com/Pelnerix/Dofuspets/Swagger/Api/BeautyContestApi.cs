/*
 * Wraps the beauty contest routes on one ApiClient: entering a pet, reading one candidate, a
 * season's ladder and a pair, and sending a vote. Each method builds its query values and hands
 * route and verb to CallApi, returning the typed result or nothing; no method here sends a body.
 */
using System.Collections.Generic;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using IO.Swagger.Client;
using RestSharp;

namespace Com.Pelnerix.Dofuspets.Swagger.Api
{
  /// <summary>
  /// REST calls of IBeautyContestApi: each method is one route (verb and path on the line of the call),
  /// scalar arguments go in the query string, bodies as JSON.
  /// </summary>
  public class BeautyContestApi : IBeautyContestApi
  {
    /// <summary>
    /// Every call uses the client held in ApiClient, so setting that property later redirects all
    /// later calls.
    /// </summary>
    public BeautyContestApi(ApiClient apiClient)
    {
      ApiClient = apiClient;
    }

    public ApiClient ApiClient { get; set; }

    /// <summary>
    /// The pose goes only as two query values on a POST; the candidate is read back from the reply.
    /// </summary>
    public BeautyContestCandidate Create(int? animIndex, int? animFrame)
    {
      return ApiClient.CallApi<BeautyContestCandidate>("/beautycontest/create", Method.POST, new Dictionary<string, object> { { "animIndex", animIndex }, { "animFrame", animFrame } });
    }

    public BeautyContestCandidate Get(string season, string account)
    {
      return ApiClient.CallApi<BeautyContestCandidate>("/beautycontest/get", Method.GET, new Dictionary<string, object> { { "season", season }, { "account", account } });
    }

    public List<BeautyContestCandidate> Ladder(string season, int? elo)
    {
      return ApiClient.CallApi<List<BeautyContestCandidate>>("/beautycontest/ladder", Method.GET, new Dictionary<string, object> { { "season", season }, { "elo", elo } });
    }

    public List<BeautyContestCandidate> Pair()
    {
      return ApiClient.CallApi<List<BeautyContestCandidate>>("/beautycontest/pair", Method.GET, null);
    }

    public void Vote(string candidate1, string candidate2, string winner)
    {
      ApiClient.CallApi("/beautycontest/vote", Method.POST, new Dictionary<string, object> { { "candidate1", candidate1 }, { "candidate2", candidate2 }, { "winner", winner } });
    }
  }
}
