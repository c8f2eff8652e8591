namespace Facebook.Unity
{
    using System.Collections.Generic;

    /// <summary>
    /// Response for AppRequest
    /// </summary>
    public interface IAppRequestResult : IResult
    {
        /// <summary>
        /// Gets the request Id.
        /// </summary>
        /// <value>The request Id.</value>
        string RequestID { get; }

        /// <summary>
        /// Gets the users who are recieving the request.
        /// </summary>
        /// <value>To.</value>
        IEnumerable<string> To { get; }
    }
}
