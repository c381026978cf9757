namespace IO.Swagger.Client {
    /// <summary>
    /// Settings shared by every ApiClient.
    /// </summary>
    public static class Configuration {
        /// <summary>
        /// Format of DateTime values sent in parameters and bodies.
        /// </summary>
        public static string DateTimeFormat = "o";
    }
}
