namespace Facebook.Unity
{
    /// <summary>
    /// Http request methods
    /// </summary>
    public enum HttpMethod
    {
        /// <summary>
        /// Only GET, POST and DELETE exist; there is no PUT or PATCH.
        /// </summary>
        GET,
        POST,
        DELETE
    }
}
