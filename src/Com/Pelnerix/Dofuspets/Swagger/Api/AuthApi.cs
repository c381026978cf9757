using System.Collections.Generic;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using IO.Swagger.Client;
using RestSharp;

namespace Com.Pelnerix.Dofuspets.Swagger.Api
{
  /// <summary>
  /// REST calls of IAuthApi: each method is one route (verb and path on the line of the call),
  /// scalar arguments go in the query string, bodies as JSON.
  /// </summary>
  public class AuthApi : IAuthApi
  {
    public AuthApi(ApiClient apiClient)
    {
      ApiClient = apiClient;
    }

    public ApiClient ApiClient { get; set; }

    public Session LoginPelnerix(string token)
    {
      return ApiClient.CallApi<Session>("/auth/pelnerix", Method.POST, new Dictionary<string, object> { { "token", token } });
    }

    public Session LoginFacebook(string token, string lang)
    {
      return ApiClient.CallApi<Session>("/auth/facebook", Method.POST, new Dictionary<string, object> { { "token", token }, { "lang", lang } });
    }

    public Session LoginGoogle(string token, string lang)
    {
      return ApiClient.CallApi<Session>("/auth/google", Method.POST, new Dictionary<string, object> { { "token", token }, { "lang", lang } });
    }
  }
}
