using System;

// One server environment (Prod, Beta, Dev) of PlayerDataController.settings, picked by name.
[Serializable]
public class PlatformSetting {
	public string name;
	public string Namespace;
	public string OGBaseURL;
	public string draveraTrackerUrl;
}
