/*
 * Shows a modal popup while resource data is checked and downloaded. StartCheck asks the resource
 * controller for an update check and raises a flag that Update polls every frame. Update follows
 * the downloader's status, switching the view from checking to updating. It then broadcasts
 * CHECK_UPDATE_DONE with 0 when the download finishes, or with -1 when the connection drops or the
 * download fails. The failure paths also cancel downloads and swap this popup for an error popup.
 * The close and OK buttons broadcast the same event with 0.
 */
using System;
using UnityEngine;

public class DataSyncPopup : MonoBehaviour
{
	private const int CHECK  = 0;
	private const int UPDATE = 1;
	private const int OK     = 2;

	public string              type;
	public UILabel             title;
	public GameObject          btnOk = null;
    public UnityEngine.GameObject valid;
    public UnityEngine.GameObject loading;
	public GameObject          btnClose = null;

	/// <summary>
	/// View state read by Populate; Start sets CHECK and Update moves it to UPDATE once the
	/// downloader reports progress.
	/// </summary>
	private int                state;
    /// <summary>
    /// True from StartCheck until Update reaches a finished, error or disconnected outcome; while
    /// false Update returns at once, so each outcome is handled a single time.
    /// </summary>
    private Boolean            bDownloadingFiles = false;

    private ResourceDataController rdc = null;

    private void Start()
	{
        rdc = Singleton<ResourceDataController>.Instance;

        state = CHECK;
		// State is set before Populate so the popup opens in its checking view before the check
		// starts.
		Populate();
		StartCheck();
        UIEventListener.Get(btnClose).onClick = OnClickQuit;
        UIEventListener.Get(btnOk).onClick = OnClickQuit;
	}	
	
	private void Populate()
	{
		switch (state)
		{
			case CHECK :
				title.text = Localization.Get("MOBILE_POPUP_DATA_CHECK");
				btnOk.SetActive(false);
                valid.SetActive(false);
                loading.SetActive(true);
				break;
			case UPDATE :
				title.text = Localization.Get("MOBILE_POPUP_DATA_UPDATE");
				btnOk.SetActive(false);
				valid.SetActive(false);
				loading.SetActive(true);
				break;
			case OK :
				title.text = Localization.Get("MOBILE_POPUP_DATA_OK");
				btnOk.SetActive(true);
                valid.SetActive(true);
                loading.SetActive(false);
				break;
		}
	}

	public void StartCheck()
	{
        bDownloadingFiles = true;
        rdc.CheckResourceToUpdate();
    }

    private void Update()
    {
        if (!bDownloadingFiles)
            return;

        // A lost connection cancels downloads and reports -1, and ends this frame's checks.
        if (!Singleton<ConnectionManager>.Instance.Connected)
        {
            bDownloadingFiles = false;
            rdc.downloader.CancelDownloads();
            Singleton<GlobalEventListener>.Instance.BroadcastEvent<int>("CHECK_UPDATE_DONE", -1);
            ShowPopupNotConnected();
            return;
        }

        int missingCount = rdc.downloader.fileToDownloadLeft;

        // Runs on every frame while the download is in progress, so the update title and widgets
        // are reapplied each frame.
        if (rdc.downloader.Status == DownloadFile.DownloadStatus.inProgress)
        {
            state = UPDATE;
            Populate();
        }

		if (rdc.downloader.Status == DownloadFile.DownloadStatus.finished)
        {
			// OnClickQuit only broadcasts, so this path closes the popup itself first and reports
			// 0.
			PopupManager.ClosePopup();
            bDownloadingFiles = false;
			OnClickQuit(null);   
        }   

        if (rdc.downloader.Status == DownloadFile.DownloadStatus.error)
        {
            bDownloadingFiles = false;
            rdc.downloader.CancelDownloads();
            Singleton<GlobalEventListener>.Instance.BroadcastEvent<int>("CHECK_UPDATE_DONE", -1);
            ShowPopupError();
        }
    }
	private void OnClickQuit(GameObject go)
	{
        Singleton<GlobalEventListener>.Instance.BroadcastEvent<int>("CHECK_UPDATE_DONE", 0);
	}
    private void ShowPopupError()
    {
        PopupManager.ClosePopup();
        PopupManager.ShowPopup("popup_error_download");
    }
    private void ShowPopupNotConnected()
    {
        PopupManager.ClosePopup();
        PopupManager.ShowPopup("popup_error_connection");
    }
}
