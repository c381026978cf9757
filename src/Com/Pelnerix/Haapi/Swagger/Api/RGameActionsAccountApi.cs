using RestSharp;
using Com.Pelnerix.Haapi.Swagger.Model;

namespace Com.Pelnerix.Haapi.Swagger.Api {
    /// <summary>
    /// Represents a response from the API returning an
    /// RestResponse and typed data.
    /// </summary>
    public class RGameActionsAccountApi<T> {
        /// <summary>
        /// The low-level RestResponse per the RestSharp framework.
        /// </summary>
        public readonly IRestResponse RestResponse;
        /// <summary>
        /// Typed response data from the API
        /// </summary>
        public readonly T Data;

        /// <summary>
        /// Construct an RGameActionsAccountApi
        /// </summary>
        public RGameActionsAccountApi(IRestResponse restResponse, T data) {
            // Both fields are readonly, so they are set only here; values are stored as given,
            // with no null check.
            this.RestResponse = restResponse;
            // Nothing here checks data against restResponse.
            this.Data = data;
        }
    }
}
