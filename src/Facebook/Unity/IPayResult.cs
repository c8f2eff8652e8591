namespace Facebook.Unity
{
    /// <summary>
    /// Response for payment.
    /// </summary>
    public interface IPayResult : IResult
    {
        /// <summary>
        /// Gets the error code.
        /// </summary>
        /// <value>The error code.</value>
        long ErrorCode { get; }
    }
}
