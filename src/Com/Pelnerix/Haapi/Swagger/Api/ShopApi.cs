using System.Collections.Generic;
using Com.Pelnerix.Haapi.Swagger.Model;
using IO.Swagger.Client;
using RestSharp;

namespace Com.Pelnerix.Haapi.Swagger.Api {
    /// <summary>
    /// REST calls of the account API's Shop part: each method is one route (verb and path on
    /// the line of the call), arguments in the query string; answers come wrapped in RShopApi.
    /// </summary>
    public class ShopApi {
        public ShopApi(ApiClient apiClient) {
            ApiClient = apiClient;
        }

        public ApiClient ApiClient { get; set; }

        public RShopApi<List<ShopArticle>> ArticlesListByKey(List<string> key) {
            IRestResponse response = ApiClient.CallApi("/Shop/ArticlesListByKey", Method.GET, new Dictionary<string, object> { { "key", key } });
            return new RShopApi<List<ShopArticle>>(response, (List<ShopArticle>) ApiClient.Deserialize(response.Content, typeof(List<ShopArticle>)));
        }

        public RShopApi<ShopBuyResult> SimpleBuy(long? article, long? quantity, float? amount, string currency) {
            IRestResponse response = ApiClient.CallApi("/Shop/SimpleBuy", Method.POST, new Dictionary<string, object> { { "article", article }, { "quantity", quantity }, { "amount", amount }, { "currency", currency } });
            return new RShopApi<ShopBuyResult>(response, (ShopBuyResult) ApiClient.Deserialize(response.Content, typeof(ShopBuyResult)));
        }

        public RShopApi<ShopBuyResult> MobileValidateOrder(string receipt, long? order) {
            IRestResponse response = ApiClient.CallApi("/Shop/MobileValidateOrder", Method.POST, new Dictionary<string, object> { { "receipt", receipt }, { "order", order } });
            return new RShopApi<ShopBuyResult>(response, (ShopBuyResult) ApiClient.Deserialize(response.Content, typeof(ShopBuyResult)));
        }
    }
}
