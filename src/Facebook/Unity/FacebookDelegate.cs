namespace Facebook.Unity
{
    /// <summary>
    /// 
    /// Delegate for results where <c>result.ResultDictionary</c> is expected to exist.
    /// <code>
    /// void OnGetResponse(IGraphResult result)
    /// { <br>
    ///     if (result.ResultDictionary.ContainsKey("first_name"))
    ///     {
    ///          Debug.Log("Hello " + result.ResultDictionary["first_name"]);
    ///     } <br>
    /// }<br><br>
    /// 
    /// FB.API("/me?fields=first_name" , HttpMethod.GET, OnGetResponse);
    /// </code>
    /// </summary>
    /// <param name="result">A result object of type <see cref="Facebook.Unity.IResult"/>.</param>
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
}
