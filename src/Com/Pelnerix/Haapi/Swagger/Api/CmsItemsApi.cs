using System.Collections.Generic;
using Com.Pelnerix.Haapi.Swagger.Model;
using IO.Swagger.Client;
using RestSharp;

namespace Com.Pelnerix.Haapi.Swagger.Api {
    /// <summary>
    /// REST calls of the account API's CmsItems part: each method is one route (verb and path on
    /// the line of the call), arguments in the query string; answers come wrapped in RCmsItemsApi.
    /// </summary>
    public class CmsItemsApi {
        public CmsItemsApi(ApiClient apiClient) {
            ApiClient = apiClient;
        }

        public ApiClient ApiClient { get; set; }

        public RCmsItemsApi<List<CmsArticle>> Get(string template, string site, string lang, int? page, int? count) {
            IRestResponse response = ApiClient.CallApi("/CmsItems/Get", Method.GET, new Dictionary<string, object> { { "template", template }, { "site", site }, { "lang", lang }, { "page", page }, { "count", count } });
            return new RCmsItemsApi<List<CmsArticle>>(response, (List<CmsArticle>) ApiClient.Deserialize(response.Content, typeof(List<CmsArticle>)));
        }
    }
}
