namespace Facebook.Unity
{
    using System.Collections.Generic;

    /// <summary>
    /// Response for deferred applnks.
    /// </summary>
    public interface IAppLinkResult : IResult
    {
        /// <summary>
        /// URL that the user normally would have been sent to if your app wasn't installed.
        /// </summary>
        string Url { get; }

        /// <summary>
        /// Target URL for the applink
        /// </summary>
        string TargetUrl { get; }

        /// <summary>
        /// Ref from the applink for the deferred referrals
        /// </summary>
        string Ref { get; }

        /// <summary>
        /// The extra parameters associated with the link; if any
        /// </summary>
        IDictionary<string, object> Extras { get; }
    }
}
