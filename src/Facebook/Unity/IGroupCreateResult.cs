namespace Facebook.Unity
{
    /// <summary>
    /// Response for Group Create
    /// </summary>
    public interface IGroupCreateResult : IResult
    {
        /// <summary>
        /// Gets the group Id.
        /// </summary>
        /// <value>The group Id.</value>
        string GroupId { get; }
    }
}
