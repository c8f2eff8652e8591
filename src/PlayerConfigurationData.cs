/*
 * Holds player-wide tuning values as a Unity asset. FromFile parses JSON text with MiniJSON, takes
 * its "data" object and reads each numeric and string setting into a new instance through
 * JsonUtil. Merge copies most of those settings onto an existing configuration.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

[Serializable]
public class PlayerConfigurationData : ScriptableObject
{
	[Tooltip("Resource types of this list won't be synchronised with server, once connected to facebook")]
	public List<string> notSynchronisedResourceTypeList;
	
	[Tooltip("Energy refill delay, in seconds")]
	public int energyRefillDelay;
	
	[Tooltip("Maximum amount of energy authorized for the player")]
	public int energyMaximum = 10;
	
	[Tooltip("Emerald cost of a level")]
	public int levelHardCurrencyCost;
	
	[Tooltip("Time Before Warning Appears")]
	public int timeBeforeWarning;
	
	[Tooltip("Time the Warning lasts")]
	public int durationWarning;
	
	[Tooltip("Resources given on the first launch")]
	public List<GameResource> defaultResources;
	
	[Tooltip("Minimum major version to be installed")]
	public int minMajorVersion;
	
	[Tooltip("Minimum minor version to be installed")]
	public int minMinorVersion;

	[Tooltip("Time added with sablier boost")]
	public float timeSablier;

	[Tooltip("Zoom max")]
	public float zoomMax = 2;
	
	[Tooltip("Factor zoom")]
	public float zoomFactor = 0.005f;
	
	[Tooltip("URL Support")]
	public string urlSupport = string.Empty;
	
	/// <summary>
	/// Field defaults such as energyMaximum 10 or zoomMax 2 are replaced by whatever JsonUtil
	/// returns. notSynchronisedResourceTypeList and defaultResources are not read from the JSON.
	/// </summary>
	internal static PlayerConfigurationData FromFile(string file) {
		PlayerConfigurationData result = new PlayerConfigurationData();
		
		// The text must deserialize to a JSON object whose settings sit under its "data" key, for
		// example {"data":{"energyMaximum":5}}.
		Dictionary<string, object> resultConverted = Json.Deserialize (file) as Dictionary<string, object>;
		Dictionary<string, object> data = JsonUtil.GetDictionary(resultConverted, "data");
		
		result.energyMaximum = JsonUtil.GetInt(data, "energyMaximum");
		result.energyRefillDelay = JsonUtil.GetInt(data, "energyRefillDelay");
		result.levelHardCurrencyCost = JsonUtil.GetInt(data, "levelHardCurrencyCost");
		result.timeBeforeWarning = JsonUtil.GetInt(data, "timeBeforeWarning");
		result.durationWarning = JsonUtil.GetInt(data, "durationWarning");
		result.minMajorVersion = JsonUtil.GetInt(data, "minMajorVersion");
		result.minMinorVersion = JsonUtil.GetInt(data, "minMinorVersion");
		result.timeSablier = JsonUtil.GetFloat(data, "timeSablier");
		result.zoomMax = JsonUtil.GetFloat(data, "zoomMax");
		result.zoomFactor = JsonUtil.GetFloat(data, "zoomFactor");
		result.urlSupport = JsonUtil.GetString(data, "urlSupport");

		return result;
	}

	/// <summary>
	/// Copies the loaded settings except levelHardCurrencyCost, notSynchronisedResourceTypeList and
	/// defaultResources, which keep this instance's values.
	/// </summary>
	internal void Merge(PlayerConfigurationData config) {
		energyMaximum	= config.energyMaximum;
		energyRefillDelay = config.energyRefillDelay;
		timeBeforeWarning = config.timeBeforeWarning;
		durationWarning = config.durationWarning;
		minMajorVersion = config.minMajorVersion;
		minMinorVersion = config.minMinorVersion;
		timeSablier = config.timeSablier;
		zoomMax = config.zoomMax;
		zoomFactor = config.zoomFactor;
		urlSupport = config.urlSupport;
	}
}
