/*
 * Wraps the friend routes on one ApiClient. Actions on another player (accept, block, delete,
 * invite, refuse, unblock) POST that player's pelnerix id as the only query value and return
 * nothing. The four lists (blocked, friends, invites, requests) are GETs with no argument at all,
 * and Find searches by name.
 */
using System.Collections.Generic;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using IO.Swagger.Client;
using RestSharp;

namespace Com.Pelnerix.Dofuspets.Swagger.Api
{
  /// <summary>
  /// REST calls of IFriendsApi: each method is one route (verb and path on the line of the call),
  /// scalar arguments go in the query string, bodies as JSON.
  /// </summary>
  public class FriendsApi : IFriendsApi
  {
    /// <summary>
    /// All calls go through the ApiClient held below; setting the property later redirects every
    /// later call.
    /// </summary>
    public FriendsApi(ApiClient apiClient)
    {
      ApiClient = apiClient;
    }

    public ApiClient ApiClient { get; set; }

    /// <summary>
    /// pelnerix is a nullable long passed straight into the query values; nothing here checks it
    /// before the call.
    /// </summary>
    public void Accept(long? pelnerix)
    {
      ApiClient.CallApi("/friends/accept", Method.POST, new Dictionary<string, object> { { "pelnerix", pelnerix } });
    }

    public void Block(long? pelnerix)
    {
      ApiClient.CallApi("/friends/block", Method.POST, new Dictionary<string, object> { { "pelnerix", pelnerix } });
    }

    public List<Friend> Blocked()
    {
      return ApiClient.CallApi<List<Friend>>("/friends/blocked", Method.GET, null);
    }

    public void Delete(long? pelnerix)
    {
      ApiClient.CallApi("/friends/delete", Method.POST, new Dictionary<string, object> { { "pelnerix", pelnerix } });
    }

    /// <summary>
    /// The only list call with an argument: name goes in the query string and the matches come back
    /// as Friend entries.
    /// </summary>
    public List<Friend> Find(string name)
    {
      return ApiClient.CallApi<List<Friend>>("/friends/find", Method.GET, new Dictionary<string, object> { { "name", name } });
    }

    public List<Friend> Get()
    {
      return ApiClient.CallApi<List<Friend>>("/friends/get", Method.GET, null);
    }

    public void Invite(long? pelnerix)
    {
      ApiClient.CallApi("/friends/invite", Method.POST, new Dictionary<string, object> { { "pelnerix", pelnerix } });
    }

    public List<Friend> Invites()
    {
      return ApiClient.CallApi<List<Friend>>("/friends/invites", Method.GET, null);
    }

    public void Refuse(long? pelnerix)
    {
      ApiClient.CallApi("/friends/refuse", Method.POST, new Dictionary<string, object> { { "pelnerix", pelnerix } });
    }

    public List<Friend> Requests()
    {
      return ApiClient.CallApi<List<Friend>>("/friends/requests", Method.GET, null);
    }

    public void Unblock(long? pelnerix)
    {
      ApiClient.CallApi("/friends/unblock", Method.POST, new Dictionary<string, object> { { "pelnerix", pelnerix } });
    }
  }
}
