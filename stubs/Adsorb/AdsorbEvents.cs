// Stand-in for the Adsorb ad SDK's AdsorbEvents class (outside code, not available here): the ad events, each given
// the filter name of the ad; AdsorbAds raises them.
using System;
using System.Collections.Generic;

public static class AdsorbEvents {
	static Dictionary<string, Action<string>> s_handlers = new Dictionary<string, Action<string>>();

	public static event Action<string> adsorbOnNeutralRewardedAdReady { add { Add("NeutralReady", value); } remove { Remove("NeutralReady", value); } }
	public static event Action<string> adsorbOnNeutralRewardedAdUnavailable { add { Add("NeutralUnavailable", value); } remove { Remove("NeutralUnavailable", value); } }
	public static event Action<string> adsorbOnNeutralRewardedAdDismissed { add { Add("NeutralDismissed", value); } remove { Remove("NeutralDismissed", value); } }
	public static event Action<string> adsorbOnNeutralRewardedAdFailed { add { Add("NeutralFailed", value); } remove { Remove("NeutralFailed", value); } }
	public static event Action<string> adsorbOnNeutralRewardGranted { add { Add("NeutralRewardGranted", value); } remove { Remove("NeutralRewardGranted", value); } }
	public static event Action<string> adsorbOnHelperRewardedAdReady { add { Add("HelperReady", value); } remove { Remove("HelperReady", value); } }
	public static event Action<string> adsorbOnHelperRewardedAdUnavailable { add { Add("HelperUnavailable", value); } remove { Remove("HelperUnavailable", value); } }
	public static event Action<string> adsorbOnHelperRewardedAdDismissed { add { Add("HelperDismissed", value); } remove { Remove("HelperDismissed", value); } }
	public static event Action<string> adsorbOnHelperRewardedAdFailed { add { Add("HelperFailed", value); } remove { Remove("HelperFailed", value); } }
	public static event Action<string> adsorbOnHelperRewardGranted { add { Add("HelperRewardGranted", value); } remove { Remove("HelperRewardGranted", value); } }
	public static event Action<string> adsorbOnSuccessRewardedAdReady { add { Add("SuccessReady", value); } remove { Remove("SuccessReady", value); } }
	public static event Action<string> adsorbOnSuccessRewardedAdUnavailable { add { Add("SuccessUnavailable", value); } remove { Remove("SuccessUnavailable", value); } }
	public static event Action<string> adsorbOnSuccessRewardedAdDismissed { add { Add("SuccessDismissed", value); } remove { Remove("SuccessDismissed", value); } }
	public static event Action<string> adsorbOnSuccessRewardedAdFailed { add { Add("SuccessFailed", value); } remove { Remove("SuccessFailed", value); } }
	public static event Action<string> adsorbOnSuccessRewardGranted { add { Add("SuccessRewardGranted", value); } remove { Remove("SuccessRewardGranted", value); } }

	static void Add(string name, Action<string> handler) {
		Action<string> current;
		s_handlers.TryGetValue(name, out current);
		s_handlers[name] = current + handler;
	}

	static void Remove(string name, Action<string> handler) {
		Action<string> current;
		if (s_handlers.TryGetValue(name, out current))
			s_handlers[name] = current - handler;
	}

	// kind is Neutral, Helper or Success; what is Ready, Unavailable, Dismissed, Failed or RewardGranted.
	internal static void Raise(string kind, string what, string filterName) {
		Action<string> handler;
		if (s_handlers.TryGetValue(kind + what, out handler) && handler != null)
			handler(filterName);
	}
}
