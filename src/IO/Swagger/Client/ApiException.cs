using System;

namespace IO.Swagger.Client {
    /// <summary>
    /// Error of a REST call: the HTTP status (0 when no answer came) and the body of the answer.
    /// </summary>
    public class ApiException : Exception {
        /// <summary>
        /// HTTP status code of the answer, 0 for a timeout or no connection.
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// Body of the error answer (a string as received).
        /// </summary>
        public object ErrorContent { get; private set; }

        public ApiException() {}

        public ApiException(int errorCode, string message) : base(message) {
            this.ErrorCode = errorCode;
        }

        public ApiException(int errorCode, string message, object errorContent) : base(message) {
            this.ErrorCode = errorCode;
            this.ErrorContent = errorContent;
        }
    }
}
