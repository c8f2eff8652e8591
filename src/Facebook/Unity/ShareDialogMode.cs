namespace Facebook.Unity
{
    /// <summary>
    /// Share dialog mode.
    /// </summary>
    public enum ShareDialogMode
    {
        /// <summary>
        /// Explicit values keep the numbers fixed; AUTOMATIC (0) is the default.
        /// </summary>
        AUTOMATIC = 0,
        NATIVE = 1,
        WEB = 2,
        FEED = 3
    }
}
