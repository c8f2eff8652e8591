using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The services around the game: content downloads and the debug panels' widgets. (Facebook, the server and friends:
// SocialTests.)
public class ServiceTests : IDisposable {
	const string CONFIG = "resource/master/resource/config/PlayerConfigurationJson.json";
	const string MAP = "resource/master/resource/map/map_new.json";

	public void Dispose() {
		Environment.SetEnvironmentVariable("GAME_CONTENT_URL", null);
	}

	static GameObject Child(GameObject parent, string name) {
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		return go;
	}

	static GameObject Button(GameObject parent, string name) {
		GameObject go = Child(parent, name);
		go.AddComponent<BoxCollider>();
		return go;
	}

	static UILabel Label(GameObject parent, string name) {
		return Child(parent, name).AddComponent<UILabel>();
	}

	static CheckBox Box(GameObject parent, string name) {
		CheckBox box = Button(parent, name).AddComponent<CheckBox>();
		box.checkMark = Child(box.gameObject, "mark");
		return box;
	}

	// A scene with a saved player with some progress.
	static PlayerDataController StartScene(Action build) {
		PlayerDataController pdc = null;
		Harness.Start(delegate {
			pdc = new GameObject("player").AddComponent<PlayerDataController>();
			pdc.playerConfiguration = ScriptableObject.CreateInstance<PlayerConfigurationData>();
			pdc.playerConfiguration.defaultResources = new List<GameResource>();
			pdc.playerConfiguration.notSynchronisedResourceTypeList = new List<string>();
			pdc.Player = new PlayerDesc();
			pdc.SetDefaults();
			PlayerDesc.LevelRank rank = new PlayerDesc.LevelRank();
			rank.levelName = "chap1_ho1";
			rank.highscore = 1200;
			rank.stars = 2;
			pdc.Player.levels = new List<PlayerDesc.LevelRank>() { rank };
			pdc.Player.story = 2;
			if (build != null)
				build();
		});
		EngineHost.Frame(1f / 30f);
		return pdc;
	}

	[Fact]
	public void ContentCheckDownloadsTheListedFilesAndAMissingFileIsAnError() {
		string content = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		foreach (string file in new[] { CONFIG, MAP }) {
			Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(content, file)));
			File.WriteAllText(Path.Combine(content, file), "{\"data\":\"" + file + "\"}");
		}
		File.WriteAllText(Path.Combine(content, "resource.json"), "{\"data\":{\"resources\":{\"res\":["
			+ "{\"id\":\"resource.master.resource.config.PlayerConfigurationJson.json\",\"path\":\"" + CONFIG + "?20240101000000\",\"size\":20},"
			+ "{\"id\":\"resource.master.resource.map.map_new.json\",\"path\":\"" + MAP + "?20240101000000\",\"size\":20}]}}}");
		Environment.SetEnvironmentVariable("GAME_CONTENT_URL", new Uri(content + "/").AbsoluteUri);

		ResourceDataController rdc = null;
		string data = Harness.Start(delegate {
			GameObject go = new GameObject("resources");
			rdc = go.AddComponent<ResourceDataController>();
			rdc.applicationResources = ScriptableObject.CreateInstance<ResourcesData>();
			rdc.applicationResources.resources = new ResourceList();
			rdc.resourceNotNeed = ScriptableObject.CreateInstance<ResourcesData>();
			rdc.resourceNotNeed.resources = new ResourceList();
			rdc.downloader = go.AddComponent<DownloadFile>();
			rdc.resourceLoader = go.AddComponent<ResourceLoader>();
		});
		rdc.Init();
		rdc.CheckResourceToUpdate();
		Assert.Equal(DownloadFile.DownloadStatus.inProgress, rdc.downloader.Status);
		EngineHost.Wait(0.5f);

		Assert.Equal(DownloadFile.DownloadStatus.finished, rdc.downloader.Status);
		Assert.Equal(2, rdc.downloader.fileToDownloadTotal);
		Assert.Equal(0, rdc.downloader.fileToDownloadLeft);
		Assert.Equal("{\"data\":\"" + MAP + "\"}", File.ReadAllText(Path.Combine(data, MAP)));
		Assert.True(File.Exists(Path.Combine(data, CONFIG)));

		rdc.downloader.Download(data, "resource/master/resource/map/img/absent.png");
		rdc.downloader.Download(data, MAP);
		rdc.StartDownloadFiles();
		EngineHost.Wait(0.2f);
		Assert.Equal(DownloadFile.DownloadStatus.error, rdc.downloader.Status);
		Assert.Equal(2, rdc.downloader.fileToDownloadLeft);
	}

	[Fact]
	public void DebugPanelsBoxesAndAdjustersEditTheFlagsAndThePlayer() {
		PopupDebug panel = null;
		PopupDebugSales sales = null;
		SalesEventDataController.ENABLE_ALL_PROMO = false;
		SalesEventDataController.ENABLE_ALL_SALES = false;
		int breakCombo = BGCollider.NB_CLICK_BREAK_COMBO;
		PlayerDataController pdc = StartScene(delegate {
			GameObject go = new GameObject("debug");
			panel = go.AddComponent<PopupDebug>();
			foreach (string name in new[] { "modeDebug", "popupSequence", "disableTuto", "disableWarning", "disabeChillMsg", "ableAllPromo", "ableAllSales", "forceDial", "showFX" })
				typeof(PopupDebug).GetField(name).SetValue(panel, Box(go, name));
			foreach (string name in new[] { "nbClicksBreakCombo", "nbClicksChillMsg" }) {
				ValueAdjuster adjuster = Child(go, name).AddComponent<ValueAdjuster>();
				adjuster.label = Label(adjuster.gameObject, name + " value");
				adjuster.btnMinus = Button(adjuster.gameObject, name + " -");
				adjuster.btnPlus = Button(adjuster.gameObject, name + " +");
				typeof(PopupDebug).GetField(name).SetValue(panel, adjuster);
			}
			foreach (string name in new[] { "btnResetDB", "btnRefillLife", "btnRefillMoney", "btnResetLife", "btnResetMoney", "btnResetLog", "btnSendLog" })
				typeof(PopupDebug).GetField(name).SetValue(panel, Button(go, name));

			GameObject goSales = new GameObject("debug sales");
			sales = goSales.AddComponent<PopupDebugSales>();
			foreach (string name in new[] { "engagementLevel", "transactionCount", "transactionAmount", "transationSince", "lifeTime", "energyCounter" }) {
				ValueSetter setter = Child(goSales, name).AddComponent<ValueSetter>();
				setter.label = Label(setter.gameObject, name + " value");
				setter.btnMinus = Button(setter.gameObject, name + " -");
				setter.btnPlus = Button(setter.gameObject, name + " +");
				setter.step = 10;
				typeof(PopupDebugSales).GetField(name).SetValue(sales, setter);
			}
			foreach (string name in new[] { "btnResetPromoInfo", "btnCheckSales", "btnCheckPromos" })
				typeof(PopupDebugSales).GetField(name).SetValue(sales, Button(goSales, name));
		});

		// A tap toggles a box and its flag; turning sales on unticks promos.
		UICamera.Click(panel.modeDebug.gameObject);
		Assert.True(pdc.DEBUG_MODE);
		Assert.True(panel.modeDebug.checkMark.activeSelf);
		UICamera.Click(panel.ableAllPromo.gameObject);
		UICamera.Click(panel.ableAllSales.gameObject);
		Assert.True(SalesEventDataController.ENABLE_ALL_SALES);
		Assert.False(SalesEventDataController.ENABLE_ALL_PROMO);
		Assert.False(panel.ableAllPromo.checkMark.activeSelf);

		// Adjusters and setters show the current value and move it by their step.
		Assert.Equal(breakCombo.ToString(), panel.nbClicksBreakCombo.label.text);
		UICamera.Click(GameObject.Find("nbClicksBreakCombo +"));
		Assert.Equal(breakCombo + 1, BGCollider.NB_CLICK_BREAK_COMBO);
		Assert.Equal((breakCombo + 1).ToString(), panel.nbClicksBreakCombo.label.text);
		Assert.Equal("2", sales.engagementLevel.label.text);
		UICamera.Click(GameObject.Find("engagementLevel +"));
		UICamera.Click(GameObject.Find("transactionCount -"));
		Assert.Equal(12, pdc.Player.story);
		Assert.Equal(-10, pdc.Player.transactionData.count);
		BGCollider.NB_CLICK_BREAK_COMBO = breakCombo;
		SalesEventDataController.ENABLE_ALL_SALES = false;
	}
}
