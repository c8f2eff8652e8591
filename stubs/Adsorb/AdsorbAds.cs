// Stand-in for the Adsorb ad SDK's AdsorbAds class (outside code, not available here): a loaded ad is ready at once;
// showing a loaded ad reports it watched (reward granted, then dismissed); showing none reports it failed.
using System.Collections.Generic;
using UnityEngine;

public static class AdsorbAds {
	const string NetworkName = "standin";

	class LoadedAd {
		public string Kind;
		public string Texts;
	}

	// loaded ads by filter name; each kind loads under its own filter
	static Dictionary<string, LoadedAd> s_loaded = new Dictionary<string, LoadedAd>();
	static string s_screen;

	public static void EnterGameScreen(string screen, bool b) {
		s_screen = screen;
		Debug.Log("Adsorb: game screen " + screen);
	}

	public static void LoadNeutralAd(string caption, string body, bool b) {
		Load("Neutral", caption + " | " + body);
	}

	public static void LoadHelperAd(string caption, string enticement, string reward, string button, bool b) {
		Load("Helper", caption + " | " + enticement + " | " + reward + " | " + button);
	}

	public static void LoadSuccessAd(string achievement, string reward, bool b) {
		Load("Success", achievement + " | " + reward);
	}

	public static void ShowNeutralAd(string a, string filterName) {
		Show("Neutral", filterName);
	}

	public static void ShowHelperAd(string a, string b) {
		Show("Helper", b);
	}

	public static void ShowSuccessAd(string a, string b) {
		Show("Success", b);
	}

	public static void ShowInterstitialAd() {
		Debug.Log("Adsorb: interstitial shown on " + s_screen);
	}

	public static string GetNeutralAdNetworkName(string filterName) {
		return Find("Neutral", filterName) != null ? NetworkName : null;
	}

	public static string GetNeutralAdNetworkType(string filterName) {
		return Find("Neutral", filterName) != null ? "rewarded_video" : null;
	}

	public static string GetNeutralAdNetworkTags(string filterName) {
		LoadedAd ad = Find("Neutral", filterName);
		return ad != null ? ad.Texts : null;
	}

	public static bool DoesNeutralAdProvideGUI(string filterName) {
		return false;
	}

	static string FilterFor(string kind) {
		return kind.ToLowerInvariant();
	}

	static LoadedAd Find(string kind, string filterName) {
		LoadedAd ad;
		if (s_loaded.TryGetValue(filterName ?? FilterFor(kind), out ad) && ad.Kind == kind)
			return ad;
		return null;
	}

	static void Load(string kind, string texts) {
		string filter = FilterFor(kind);
		LoadedAd ad = new LoadedAd();
		ad.Kind = kind;
		ad.Texts = texts;
		s_loaded[filter] = ad;
		Debug.Log("Adsorb: " + kind + " ad loaded for filter " + filter);
		AdsorbEvents.Raise(kind, "Ready", filter);
	}

	static void Show(string kind, string filterName) {
		LoadedAd ad = Find(kind, filterName);
		string filter = filterName ?? FilterFor(kind);
		if (ad == null) {
			Debug.Log("Adsorb: no " + kind + " ad loaded for filter " + filter);
			AdsorbEvents.Raise(kind, "Failed", filter);
			return;
		}
		s_loaded.Remove(filter);
		Debug.Log("Adsorb: " + kind + " ad watched for filter " + filter);
		AdsorbEvents.Raise(kind, "RewardGranted", filter);
		AdsorbEvents.Raise(kind, "Dismissed", filter);
	}
}
