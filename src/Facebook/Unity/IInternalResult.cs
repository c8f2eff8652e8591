namespace Facebook.Unity
{
    /// <summary>
    /// A result that also carries the callback id of its response.
    /// </summary>
    internal interface IInternalResult : IResult
    {
        /// <summary>
        /// Gets the response callback Id.
        /// </summary>
        /// <value>The callback id.</value>
        string CallbackId { get; }
    }
}
