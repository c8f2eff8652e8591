namespace Facebook.Unity
{
    /// <summary>
    /// 
    /// Delegate for Init. Pass the method you would like called after Init is completed.
    /// <code>
    /// void InitComplete()
    /// { <br>
    ///     if(FB.IsLoggedIn) { <br>
    ///         Debug.Log("Previously logged in");
    ///     } else { <br>
    ///         Debug.Log("No user is logged in");
    ///     } <br>
    /// }<br><br>
    /// 
    /// FB.Init(InitComplete);
    /// </code>
    /// </summary>
    public delegate void InitDelegate();
}
