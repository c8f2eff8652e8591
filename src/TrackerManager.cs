using System.Collections.Generic;
using System.Linq;
using System;
using System.Collections;
using UnityEngine;

public class TrackerManager : Singleton<TrackerManager>
{
    private PlatformSetting settings;

    /// <summary>
    /// Static switches read on every TrackEvent and TrackPayment call, so changing one at runtime
    /// only affects events sent afterwards; they are shared by all callers whatever the instance.
    /// </summary>
    public static bool enableTrackingGoogle = false;
    public static bool enableTrackingFacebook = false;
    public static bool enableTrackingGameAnalytics = true;
    public static bool enableTrackingZentevio = true;
    public static bool enableTrackingAdjust = true;

    public string AdjustAppToken = "{Your App Token}";

    public void Init()
    {
        settings = Singleton<PlayerDataController>.Instance.MyPlateformSettings;
    }

    private void TestTracker()
    {        
        TrackEvent("LEVEL", "LEVEL_1", "STAR_1", string.Empty, string.Empty);
        TrackEvent("LEVEL", "LEVEL_8", "STAR_1", string.Empty, string.Empty);
        TrackEvent("LEVEL", "LEVEL_21", "STAR_1", string.Empty, string.Empty);
        TrackEvent("LEVEL", "LEVEL_100", "STAR_1", string.Empty, string.Empty);
        TrackEvent("USER", "NEW_USER", string.Empty, string.Empty, string.Empty);
    }

    /// <summary>
    /// The GameAnalytics event name joins the four fields with colons, so TrackEvent("LEVEL",
    /// "LEVEL_1", "STAR_1") posts "LEVEL:LEVEL_1:STAR_1:" with a trailing colon for the empty
    /// value; data only reaches the URL request.
    /// </summary>
    public static void TrackEvent(string category, string action, string label = "", string value = "", string data = "")
    {
        trace("TrackEvent:" + category + "_" + action + "_" + label + "_" + value);
        Dictionary<string, string> eventType = new Dictionary<string, string>();
        eventType.Add("action", action);
        eventType.Add("label", label);

        if (enableTrackingGameAnalytics)
        {
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent(category + ":" + action + ":" + label + ":" + value);
        }
        if (enableTrackingZentevio)
        {
            // Needs a live TrackerManager instance, because the request is started as a coroutine
            // on it.
            Singleton<TrackerManager>.Instance.CreateTrackerRequest(category, action, label, value, data);
        }
        if (enableTrackingFacebook)
        {
            TrackFacebookEvents(category, action, label, value);
        }
    }

    public static void TrackPayment(double amount, string purchasedCurrency, string purchasedProduct)
    {
        trace("TrackPaiement:" + purchasedProduct + "_" + purchasedCurrency + "_" + amount);
        if (enableTrackingGameAnalytics)
        {
        }
        if (enableTrackingZentevio)
        {
            // The amount is formatted with the invariant culture so the decimal separator is a dot
            // whatever the device locale; 4.99 in "EUR" becomes the label "EUR_4.99".
            Singleton<TrackerManager>.Instance.CreateTrackerRequest("PURCHASE", purchasedProduct, purchasedCurrency + "_" + amount.ToString(System.Globalization.CultureInfo.InvariantCulture), string.Empty, string.Empty);
        }
        if (enableTrackingFacebook)
        {
            TrackFacebookEventsPurchase(amount, purchasedCurrency, purchasedProduct);
        }
    }

    public static bool TrackFacebookEvents(string category, string action, string label = "", string value = "")
    {
        Dictionary<string, object> arg = new Dictionary<string, object>();
        arg.Add("category", category);
        arg.Add("action", action);
        arg.Add("label", label);
        arg.Add("value", value);

        return false;
    }

    private static bool TrackFacebookEventsPurchase(double amount, string purchasedCurrency, string purchasedProduct)
    {
        Dictionary<string, object> arg = new Dictionary<string, object>();
        arg.Add("action", purchasedProduct);
        arg.Add("currency", purchasedCurrency);
        arg.Add("amount", amount);

        return true;
    }

    /// <summary>
    /// Returns false when no platform settings can be obtained and true once the request coroutine
    /// is started; true does not mean the server received it.
    /// </summary>
    private bool CreateTrackerRequest(string category, string action, string label, string value = "", string data = "")
    {
        if (settings == null)
        {
            settings = Singleton<PlayerDataController>.Instance.MyPlateformSettings;
        }

        if (settings == null)
            return false;

        string uri = settings.draveraTrackerUrl;

        // Stays "-1" as the uid when PlayerDataController is absent or its AppId is null or empty.
        string appId = "-1";
        string context = "mobile_" + SystemInfo.deviceUniqueIdentifier;
        context = "android_" + SystemInfo.deviceUniqueIdentifier;


        if (Singleton<PlayerDataController>.Instance != null)
        {
            if (!string.IsNullOrEmpty(Singleton<PlayerDataController>.Instance.AppId))
            {
                appId = Singleton<PlayerDataController>.Instance.AppId;
            }
        }

        string[] EXCLUDE_NEW_NODE = new string[] { };
        if (EXCLUDE_NEW_NODE.Contains(category))
            return false;

        // Parameters are appended with a leading '&' and without escaping, so the configured URL
        // must already contain a query string, and field values are sent exactly as given.
        uri = uri + "&context=" + context;
        uri = uri + "&uid=" + appId;
        uri = uri + "&d1=" + category;
        uri = uri + "&d2=" + action;
        uri = uri + "&d3=" + label;
        uri = uri + "&d4=" + value;
        if (data != string.Empty)
        {
            uri = uri + "&data=" + data;
        }
        uri = uri + "&ts=" + GetGMTInS();
        StartCoroutine(LaunchRequest(uri));

        return true;
    }

    IEnumerator LaunchRequest(string url)
    {
        DebugExt.Log("Sending request: " + url);
        WWW request = new WWW(url);
        // Yielding the WWW keeps the coroutine alive until the download completes; the response is
        // not inspected.
        yield return request;
    }

    private static long GetGMTInS()
    {
        // Converting to UTC before subtracting the UTC epoch gives Unix seconds independent of the
        // device time zone; the cast drops any fractional second.
        TimeSpan t = DateTime.Now.ToUniversalTime() - new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        return (long)t.TotalSeconds;
    }

    #region LOG 

    private static void trace(string log, string log_level = "_default")
    {
        string logLine = log;
        DebugExt.Log(logLine);
    }

    #endregion
}
