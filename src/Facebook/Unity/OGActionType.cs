namespace Facebook.Unity
{
    /// <summary>
    /// OG action type.
    /// </summary>
    public enum OGActionType
    {
        /// <summary>
        /// The SEND action type.
        /// </summary>
        SEND,

        /// <summary>
        /// The AS kfor action type.
        /// </summary>
        ASKFOR,

        /// <summary>
        /// The Turn action type.
        /// </summary>
        TURN
    }
}
