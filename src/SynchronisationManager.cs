using System;

using UnityEngine;
using Facebook.Unity;
using DG.Tweening;

/// <summary>
/// Synchronization manager.
/// </summary>
public class SynchronisationManager :  Singleton<SynchronisationManager>
{

    private bool dataSynchronized;
    private PlayerDataController playerDataController;

    #region interface
    /// <summary>
    /// Gets or sets a value indicating whether the data is synchronized.
    /// </summary>
    /// <value><c>true</c> if data is synchronized; otherwise, <c>false</c>.</value>
    public bool DataSynchronized
    {
        get
        {
            return dataSynchronized;
        }
        set
        {
            this.dataSynchronized = value;
        }
    }
    #endregion

    /// <summary>
    /// Protected, so instances come through Singleton and not through new.
    /// </summary>
    protected SynchronisationManager () {}

    void Awake() {
        dataSynchronized = false;
    }

    /// <summary>
    /// Synchronizes the data.
    /// </summary>
    public void SynchronizeData() {

        // The sync popup opens before any check, so it is already showing on every later error
        // path, including a missing Facebook id.
        PopupManager.ClosePopup(false);

        PopupManager.ShowPopup("popup_synchro");

        playerDataController = PlayerDataController.Instance;

		// Listeners must use the exact event name "sychroPlayerError", as spelled here.
		if (string.IsNullOrEmpty(playerDataController.FacebookId)) {
            Singleton<GlobalEventListener>.Instance.BroadcastEvent<string>("sychroPlayerError", "no FBID");
			return;
		}

        // baseAppId is already known
        if (!string.IsNullOrEmpty(playerDataController.AppId))
        {
            ServerLink.Instance.GetProfile(playerDataController.AppId, SynchronizeDataProfile, SynchronizedError);
        }
        else
        {
            // it might be a new user : get it via deeplink
            FB.GetAppLink(CallbackDeepLink);
        }
    }

	/// <summary>
	/// Callbacks the deep link.
	/// </summary>
	/// <param name="result">Result.</param>
	public void CallbackDeepLink(IAppLinkResult result) {

		AppLinkResult appLinkResult = result as AppLinkResult;
		if (result.Error != null) {
			DebugExt.LogError(result.Error);
            Singleton<GlobalEventListener>.Instance.BroadcastEvent<string>("facebookGetAccountError", string.Empty);
			return;
		} 

		// The app link query string is stored before the passport is built from the player.
		PlayerDataController.Instance.SetQueryString(appLinkResult);
		string pass = WSAuth.createPassport(playerDataController.Player, true);
		// Auth feeds the same profile handler and error handler that GetProfile uses.
		ServerLink.Instance.Auth(playerDataController.Player.facebookId, pass, SynchronizeDataProfile, SynchronizedError);
	}

    /// <summary>
    /// Synchronizes the data profile.
    /// </summary>
    /// <param name="jsonProfile">Json profile.</param>
    public void SynchronizeDataProfile(string jsonProfile) {

        DebugExt.Log("Profile getted");
        // A server error arrives as JSON that starts with an "error" key. Only the prefix is
        // checked; the text is not parsed.
        if (jsonProfile.StartsWith("{\"error\"")) {
            Singleton<GlobalEventListener>.Instance.BroadcastEvent<string>("sychroPlayerError", "synchro error");
            return;
        }
        // set profile
        PlayerDesc remotePlayer = playerDataController.GetPlayerDescFromServerProfile(jsonProfile);

        // confrontation
        PlayerDesc bestPlayer = PlayerDescComparer.GetBestPlayer(PlayerDataController.Instance.Player, remotePlayer);

        // The merged player replaces the local one and is saved before the unlocked levels are
        // refreshed.
        if (bestPlayer != null) {
            playerDataController.Player = bestPlayer;
            playerDataController.SaveData();
            // refresh !
            playerDataController.RefreshLastUnlockedLevel();
        }

        // The passport is rebuilt from the merged player and sent back, so the server receives the
        // merged result too.
        string passport = WSAuth.createPassport(playerDataController.Player, false);
        ServerLink.Instance.SetProfile(playerDataController.AppId, passport, SynchronizedDone, SynchronizedError);

        // Set true as soon as the upload starts. SynchronizedError sets it back to false if the
        // upload fails.
        dataSynchronized = true;
    }

	/// <summary>
	/// Synchronizeds the done.
	/// </summary>
	/// <param name="jsonProfile">Json profile.</param>
	public void SynchronizedDone(string jsonProfile) {
        DebugExt.Log("synchro done " + jsonProfile);
        dataSynchronized = true;
        Singleton<GlobalEventListener>.Instance.BroadcastEvent<string>("synchroPlayerDone", "synchro done");
	}

    /// <summary>
    /// Synchronizeds the error.
    /// </summary>
    /// <param name="errorReport">Error report.</param>
    public void SynchronizedError(string errorReport) {
        DebugExt.Log("synchro error " +errorReport);
        dataSynchronized = false;
		Singleton<GlobalEventListener>.Instance.BroadcastEvent<string>("sychroPlayerError", "synchro error");
	}
}
