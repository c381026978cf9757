/*
 * Wraps the game server's credential routes. The lookups find a Credential by game account id, by
 * account-API account number or by Facebook user. The three link calls post a login token and hand
 * nothing back to the caller. Every call goes through the one ApiClient given at construction or
 * set later.
 */
using System.Collections.Generic;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using IO.Swagger.Client;
using RestSharp;

namespace Com.Pelnerix.Dofuspets.Swagger.Api
{
  /// <summary>
  /// REST calls of ICredentialApi: each method is one route (verb and path on the line of the call),
  /// scalar arguments go in the query string, bodies as JSON.
  /// </summary>
  public class CredentialApi : ICredentialApi
  {
    public CredentialApi(ApiClient apiClient)
    {
      ApiClient = apiClient;
    }

    public ApiClient ApiClient { get; set; }

    public Credential Get(string account)
    {
      return ApiClient.CallApi<Credential>("/credential/get", Method.GET, new Dictionary<string, object> { { "account", account } });
    }

    /// <summary>
    /// Takes the account as a nullable number, where Get takes a string id.
    /// </summary>
    public Credential GetPelnerix(long? account)
    {
      return ApiClient.CallApi<Credential>("/credential/pelnerix", Method.GET, new Dictionary<string, object> { { "account", account } });
    }

    public Credential GetFacebook(string user)
    {
      return ApiClient.CallApi<Credential>("/credential/facebook", Method.GET, new Dictionary<string, object> { { "user", user } });
    }

    /// <summary>
    /// The token travels in the query string even on POST, and no body is sent.
    /// </summary>
    public void LinkPelnerix(string token)
    {
      ApiClient.CallApi("/credential/link/pelnerix", Method.POST, new Dictionary<string, object> { { "token", token } });
    }

    public void LinkFacebook(string token)
    {
      ApiClient.CallApi("/credential/link/facebook", Method.POST, new Dictionary<string, object> { { "token", token } });
    }

    public void LinkGoogle(string token)
    {
      ApiClient.CallApi("/credential/link/google", Method.POST, new Dictionary<string, object> { { "token", token } });
    }
  }
}
