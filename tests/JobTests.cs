/*
 * Drives the game end to end through Harness and EngineHost. Each test starts the game with a data
 * folder and, optionally, a content folder, a language and a flag. It then taps objects by path
 * with Scenes.Click, advances time with EngineHost.Wait, and reads the PlayerDataController
 * singleton, the active scene and the shown texts. To check what persists, a test passes the data
 * folder returned by StartGame back into a later StartGame after EngineHost.Quit. Content builds a
 * content server folder holding a single configuration, so a test decides what the sync merges.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using VoxelBusters.NativePlugins;
using Xunit;

// The start, data sync, menu, texts, save and reminders, each started as the host starts the game and acted through taps.
public class JobTests {
	/// <summary>
	/// Reads Instance on every access, so after a restart it yields the instance the new start
	/// holds, not one from the previous start.
	/// </summary>
	static PlayerDataController Pdc { get { return Singleton<PlayerDataController>.Instance; } }

	/// <summary>
	/// Returns a new folder to pass as StartGame's second argument, holding the configuration JSON
	/// and a resource.json index whose single entry points at it.
	/// </summary>
	static string Content(string config) {
		string folder = Harness.NewFolder();
		string file = Path.Combine(folder, "resource/master/resource/config/PlayerConfigurationJson.json");
		// File.WriteAllText does not create missing directories, so the nested config path is
		// created first.
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllText(file, config);
		// The entry's path is the file written above plus a query suffix after "?", which is not
		// part of the file name on disk.
		File.WriteAllText(Path.Combine(folder, "resource.json"), "{\"data\":{\"resources\":{\"res\":[{\"id\":\"resource.master.resource.config.PlayerConfigurationJson.json\",\"path\":\"resource/master/resource/config/PlayerConfigurationJson.json?20260601120000\",\"size\":1}]}}}");
		return folder;
	}

	[Fact]
	public void FirstStartMakesANewPlayerWithTheDefaultsAndTheNextStartLoadsIt() {
		// With no arguments StartGame makes a new data folder and returns it, kept here for the
		// second start.
		string data = Harness.StartGame();
		Assert.Equal("menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.Equal(6, Singleton<MapDataController>.Instance.map.chapters.Count);
		Assert.NotNull(Singleton<CatalogDataController>.Instance.GetPackData("pack_hc_1"));
		Assert.Equal(5, Pdc.GetCount("energy", "energy"));
		Assert.Equal(10, Pdc.GetCount("currency", "hardcurrency"));
		Assert.Equal(3, Pdc.GetCount("booster", "boost_hint_ho"));
		// Spending 4 of the 10 lets the second start tell a loaded save (10 − 4 = 6) from a new
		// player (10).
		Pdc.Spend(new GameResource("currency", "hardcurrency", 4));
		string created = Pdc.Player.stats.dateCreated;

		EngineHost.Quit();
		Harness.StartGame(data);
		// An unchanged creation date shows the save was loaded, not a player created again.
		Assert.Equal(created, Pdc.Player.stats.dateCreated);
		Assert.Equal(6, Pdc.GetCount("currency", "hardcurrency"));
	}

	[Fact]
	public void TheDataSyncDownloadsChangedFilesAndMergesTheConfiguration() {
		// The content server's folder empty at the start: the sync waits, and asks again once the files are there.
		string content = Harness.NewFolder();
		// A null first argument gives a fresh data folder; the empty content folder makes the sync
		// wait with its popup shown.
		string data = Harness.StartGame(null, content);
		Assert.NotNull(Harness.Find("popups/popup_data_sync"));
		Harness.CopyContent(content);
		// Six seconds give the waiting sync time to ask again and download the copied files.
		EngineHost.Wait(6f);
		Assert.True(File.Exists(Path.Combine(data, "resource/master/resource/i18n/English.txt")));
		Assert.Equal(6, Pdc.playerConfiguration.energyMaximum);
		Assert.Null(Harness.Find("popups/popup_data_sync"));
		// The downloaded texts are not used in the start that downloads them: the label changes
		// only after the restart below.
		Assert.Equal("Connect", Harness.Text("btn_connect/label"));

		EngineHost.Quit();
		Harness.StartGame(data);
		Assert.Equal("Connect with Facebook", Harness.Text("btn_connect/label"));
	}

	[Fact]
	public void AnAppOlderThanTheConfigurationsMinimumOpensTheUpdatePopup() {
		// The configuration sets minMajorVersion and minMinorVersion to 1, which this app is
		// below.
		Harness.StartGame(null, Content("{\"data\":{\"energyMaximum\":5,\"energyRefillDelay\":1800,\"minMajorVersion\":1,\"minMinorVersion\":1}}"));
		Assert.Equal("Update", Harness.Text("popup_update_need/title"));
		Assert.Equal("A new version of the game is available", Harness.Text("popup_update_need/desc"));
		// The player stays on the popup: the Facebook check never ran.
		Assert.Equal("", Harness.Text("btn_connect/label"));
	}

	[Fact]
	public void TheMenuOptionsToggleMusicAndSoundThenHelpLikeAndQuit() {
		string data = Harness.StartGame();
		// Click returns false here because the music button is not shown until the options panel
		// opens.
		Assert.False(Scenes.Click("btn_music"));
		Assert.True(Scenes.Click("btn_option"));
		Assert.True(Scenes.Click("btn_music"));
		Assert.True(Scenes.Click("btn_sound"));
		Assert.False(Pdc.Player.enableMusic);
		Assert.False(Pdc.Player.enableSoundEffects);
		Assert.True(Singleton<SoundHandler>.Instance.musicSource.mute);
		Assert.Equal("btn_musique_02_off", Harness.Find("btn_music").GetComponent<UISprite>().spriteName);
		// The Facebook option button leaves the debug mode off in a release build.
		Assert.True(Scenes.Click("btn_fb_deco"));
		Assert.False(Pdc.DEBUG_MODE);

		Assert.True(Scenes.Click("btn_help_fb"));
		Assert.Equal("Facebook", Harness.Text("popup_help/title"));
		Assert.True(Scenes.Click("btn_close"));
		// One second lets the close transition end before the popup is gone from the scene.
		EngineHost.Wait(1f);
		Assert.Null(Harness.Find("popup_help"));
		Assert.True(Scenes.Click("btn_like"));
		Assert.Equal("Like us", Harness.Text("popup_like/title"));
		Assert.True(Scenes.Click("btn_like_page"));

		Assert.True(Scenes.Click("btn_quit"));
		Assert.True(EngineHost.HasQuit);
		// Quitting from the menu writes the save file vtf_data.dat into the data folder.
		Assert.True(File.Exists(Path.Combine(data, "vtf_data.dat")));
	}

	[Fact]
	public void PlayOpensTheFirstLevelForANewPlayerAndTheMapOtherwise() {
		Harness.StartGame();
		Assert.True(Scenes.Click("btn_play"));
		EngineHost.Wait(0.5f);
		Assert.Equal("game", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.Equal("chap1_ho1", Pdc.GetLevel());

		// A start without a data folder is a new player again, with no progress from the block
		// above.
		Harness.StartGame();
		// A won score on the first level makes Play lead to the map instead of that level.
		Pdc.SaveScore(Singleton<MapDataController>.Instance.GetLevelDesc("chap1_ho1"), true, 15000);
		Assert.True(Scenes.Click("btn_play"));
		EngineHost.Wait(0.5f);
		Assert.Equal("levelSelection", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void TextsComeFromTheSystemLanguagesFileAndEnglishWhenItHasNone() {
		// The third argument is the system language: French has its own text, while German and an
		// unknown name both show the English one.
		Harness.StartGame(null, null, "French", true);
		Assert.Equal("Se connecter", Harness.Text("btn_connect/label"));
		Harness.StartGame(null, null, "German", true);
		Assert.Equal("Connect", Harness.Text("btn_connect/label"));
		Harness.StartGame(null, null, "Klingon", true);
		Assert.Equal("Connect", Harness.Text("btn_connect/label"));
	}

	[Fact]
	public void ProgressAndSettingsAreSavedAndReloaded() {
		string data = Harness.StartGame();
		Scenes.Click("btn_option");
		Scenes.Click("btn_sound");
		// The value 0 set here is saved and, after the restart, selects the settings named Prod
		// with DEBUG_MODE on.
		Pdc.SetSettingsValue(0);
		EngineHost.Quit();

		Harness.StartGame(data);
		Assert.False(Pdc.Player.enableSoundEffects);
		Assert.Equal("btn_son_02_off", Harness.Find("btn_sound").GetComponent<UISprite>().spriteName);
		Assert.Equal("Prod", Pdc.MyPlateformSettings.name);
		Assert.True(Pdc.DEBUG_MODE);
	}

	[Fact]
	public void ResetPlayerStartsOverFromTheDefaults() {
		Harness.StartGame();
		Pdc.Spend(new GameResource("energy", "energy", 2));
		Pdc.SaveScore(Singleton<MapDataController>.Instance.GetLevelDesc("chap1_ho1"), true, 15000);
		// The energy and the level score changed above let the asserts below show that both were
		// reset.
		Assert.True(Scenes.Click("btn_reset_player"));
		EngineHost.Wait(0.5f);
		Assert.Equal("menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.Equal(5, Pdc.GetCount("energy", "energy"));
		Assert.Equal(0, Pdc.GetLevelHighScore("chap1_ho1"));
	}

	[Fact]
	public void RemovingTheDownloadedDataDeletesItAndTheShippedFilesServeAgain() {
		string data = Harness.StartGame();
		EngineHost.Quit();
		// This second start reads the data downloaded by the first, hence the downloaded label
		// text.
		Harness.StartGame(data, null, "English", true);
		Assert.Equal("Connect with Facebook", Harness.Text("btn_connect/label"));
		Scenes.Click("btn_option");
		Assert.True(Scenes.Click("btn_remove_dl"));
		Assert.True(Scenes.Click("popup_remove_dl/btn_ok"));
		// Confirming the popup deletes the whole resource folder under the data folder.
		Assert.False(Directory.Exists(Path.Combine(data, "resource")));
		EngineHost.Quit();

		Harness.StartGame(data, null, "English", true);
		// With the downloaded files gone, the label comes from the shipped texts again.
		Assert.Equal("Connect", Harness.Text("btn_connect/label"));
	}

	[Fact]
	public void EachMenuVisitReplacesTheRemindersADayAndAWeekAheadTheWeeklyOneRepeating() {
		Harness.StartGame();
		// before and after bracket the menu's second load, so each fire date must fall within that
		// window shifted by one or seven days.
		DateTime before = DateTime.Now;
		// Reset player loads the menu again: a second visit.
		Assert.True(Scenes.Click("btn_reset_player"));
		EngineHost.Wait(0.5f);
		DateTime after = DateTime.Now;
		IList<CrossPlatformNotification> scheduled = NPBinding.NotificationService.ScheduledNotifications;
		// Exactly two after two visits: the second visit replaced the first visit's pair instead
		// of adding to it.
		Assert.Equal(2, scheduled.Count);
		Assert.Equal("Your energy is full, come back and play!", scheduled[0].AlertBody);
		Assert.InRange(scheduled[0].FireDate, before.AddDays(1), after.AddDays(1));
		Assert.Equal(eNotificationRepeatInterval.NONE, scheduled[0].RepeatInterval);
		Assert.Equal("The mysteries are waiting for you!", scheduled[1].AlertBody);
		Assert.InRange(scheduled[1].FireDate, before.AddDays(7), after.AddDays(7));
		Assert.Equal(eNotificationRepeatInterval.WEEK, scheduled[1].RepeatInterval);
	}

	[Fact]
	public void ACorruptSaveStartsANewPlayer() {
		string data = Harness.NewFolder();
		// A save file that cannot be read must lead to a new player with the defaults, not a
		// failed start.
		File.WriteAllText(Path.Combine(data, "vtf_data.dat"), "not a save");
		Harness.StartGame(data);
		Assert.Equal(10, Pdc.GetCount("currency", "hardcurrency"));
		Assert.Equal("menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void ADownloadedConfigurationMissingKeysIsMergedAsZerosAndTheMenuGoesOn() {
		// Only energyMaximum is given; the refill delay and the version keys are missing from the
		// downloaded configuration.
		Harness.StartGame(null, Content("{\"data\":{\"energyMaximum\":7}}"));
		Assert.Equal(7, Pdc.playerConfiguration.energyMaximum);
		// The missing key is merged as 0, not kept at a default.
		Assert.Equal(0, Pdc.playerConfiguration.energyRefillDelay);
		Assert.Null(Harness.Find("popup_update_need"));
		Assert.Equal("Connect", Harness.Text("btn_connect/label"));
	}
}
