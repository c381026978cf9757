using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using RestSharp;

namespace IO.Swagger.Client {
    /// <summary>
    /// Sends the REST calls of the generated API classes through RestSharp and (de)serialises
    /// with Newtonsoft.Json. The environment variable API_HOST (e.g. http://127.0.0.1:5080), when
    /// set, replaces the scheme, host and port of the base path and keeps its path; it is read
    /// again at each call.
    /// </summary>
    public class ApiClient {
        public ApiClient(string basePath) {
            BasePath = basePath;
            RestClient = new RestClient(ApplyApiHost(basePath));
        }

        /// <summary>
        /// Base path the code names, before API_HOST.
        /// </summary>
        public string BasePath { get; private set; }

        public RestClient RestClient { get; set; }

        /// <summary>
        /// Headers sent with every call.
        /// </summary>
        public Dictionary<string, string> DefaultHeader { get; } = new Dictionary<string, string>();

        private static string ApplyApiHost(string basePath) {
            string apiHost = Environment.GetEnvironmentVariable("API_HOST");
            if (string.IsNullOrEmpty(apiHost)) {
                return basePath;
            }
            var host = new Uri(apiHost);
            var path = new Uri(basePath);
            return new UriBuilder(path) { Scheme = host.Scheme, Host = host.Host, Port = host.Port }.Uri.ToString().TrimEnd('/');
        }

        /// <summary>
        /// Sends one call. Query parameters whose value is null are left out; a non-null body is
        /// sent as JSON. An answer with no status or a status of 400 and above throws an
        /// ApiException carrying the status and the body.
        /// </summary>
        public IRestResponse CallApi(string path, Method method, Dictionary<string, object> queryParams = null, object postBody = null) {
            var baseUrl = new Uri(ApplyApiHost(BasePath));
            if (RestClient.BaseUrl != baseUrl) {
                RestClient.BaseUrl = baseUrl;
            }
            var request = new RestRequest(path, method);
            foreach (var header in DefaultHeader) {
                request.AddHeader(header.Key, header.Value);
            }
            if (queryParams != null) {
                foreach (var param in queryParams) {
                    if (param.Value == null) continue;
                    request.AddQueryParameter(param.Key, ParameterToString(param.Value));
                }
            }
            if (postBody != null) {
                request.AddParameter("application/json", Serialize(postBody), ParameterType.RequestBody);
            }
            IRestResponse response = RestClient.Execute(request);
            int status = (int) response.StatusCode;
            if (status == 0) {
                throw new ApiException(0, "Error calling " + path + ": " + response.ErrorMessage, response.ErrorMessage);
            }
            if (status >= 400) {
                throw new ApiException(status, "Error calling " + path + ": " + response.Content, response.Content);
            }
            return response;
        }

        /// <summary>
        /// Sends one call and reads its answer as T.
        /// </summary>
        public T CallApi<T>(string path, Method method, Dictionary<string, object> queryParams = null, object postBody = null) {
            return (T) Deserialize(CallApi(path, method, queryParams, postBody).Content, typeof(T));
        }

        public string ParameterToString(object obj) {
            if (obj is DateTime) {
                return ((DateTime) obj).ToString(Configuration.DateTimeFormat, CultureInfo.InvariantCulture);
            }
            if (obj is IEnumerable<string>) {
                return string.Join(",", (IEnumerable<string>) obj);
            }
            return Convert.ToString(obj, CultureInfo.InvariantCulture);
        }

        public string Serialize(object obj) {
            return JsonConvert.SerializeObject(obj, new JsonSerializerSettings { DateFormatString = Configuration.DateTimeFormat });
        }

        public object Deserialize(string content, Type type, IList<Parameter> headers = null) {
            if (type == typeof(string)) {
                return content;
            }
            if (string.IsNullOrEmpty(content)) {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            return JsonConvert.DeserializeObject(content, type, new JsonSerializerSettings { DateFormatString = Configuration.DateTimeFormat });
        }
    }
}
