namespace Facebook.Unity
{
    /// <summary>
    /// Response for a share
    /// </summary>
    public interface IShareResult : IResult
    {
        /// <summary>
        /// Gets the post Id.
        /// </summary>
        /// <value>The post Id.</value>
        string PostId { get; }
    }
}
