/*
 * Screen that downloads the current chapter and leaves when the download ends. Start keeps the
 * device awake, shows the chapter title, and asks ResourceDataController to download the chapter.
 * While bDownloadingFiles is set, Update polls the shared downloader each frame. It draws
 * progress, records the chapter and changes scene on success, or cancels and shows a popup on
 * error or lost connection. OnDestroy puts back the sleep timeout saved in Start.
 */
using UnityEngine;

public class DownloadScreenController : MonoBehaviour
{
    public UISprite gauge;
    bool bDownloadingFiles;
    int totalFiles;
    ResourceDataController rdc;
    public UILabel chapterLabel;
    public UILabel progressLabel;
    public GameObject btnClose;
    int m_lastSleepTimeout;

    #region Mono
    // Use this for initialization
    void Start()
    {
        // The previous timeout is saved so OnDestroy can restore it after the long download ends.
        m_lastSleepTimeout = Screen.sleepTimeout;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        int chapid = Singleton<PlayerDataController>.Instance.GetChapterIDToDL();
        string title = Localization.Get("COMMON_CHAPTER") + " " + chapid.ToString() + " " + Localization.Get("MOBILE_COMMON_DOWNLOADING");
        chapterLabel.text = title;
        UpdateProgressLabel(0);

        rdc = Singleton<ResourceDataController>.Instance;
        CheckFilesToDownload();

        UIEventListener.Get(btnClose).onClick = OnClickClose;
    }

    private void OnDestroy()
    {
        Screen.sleepTimeout = m_lastSleepTimeout;
    }

    private void UpdateProgressLabel(float val)
    {
        // The value is truncated, not rounded: 59.9 shows as "59 %".
        progressLabel.text = ((int)val).ToString() + " %";
    }

    public void CheckFilesToDownload()
    {
        bDownloadingFiles = true;
        rdc.DownloadChapter();
    }

    // Update is called once per frame
    void Update()
    {
        // The flag is cleared on finish, error, disconnect or close, so the downloader is no
        // longer polled after any of these.
        if (!bDownloadingFiles)
            return;

        // A lost connection cancels the downloads and stops polling. The status checks below still
        // run in this same frame.
        if (!Singleton<ConnectionManager>.Instance.Connected)
        {
            ShowPopupNotConnected();
            bDownloadingFiles = false;
            rdc.downloader.CancelDownloads();
            UpdateProgressLabel(0);
        }

        int l = rdc.downloader.fileToDownloadLeft;
        if (rdc.downloader.Status == DownloadFile.DownloadStatus.inProgress)
        {
            // Progress is the share of files already done. For example, with 10 total and 4 left
            // the gauge fills to 0.6 and the label reads "60 %".
            gauge.fillAmount = 1f - ((float)l / (float)rdc.downloader.fileToDownloadTotal);
            UpdateProgressLabel(100 * gauge.fillAmount);
        }
        if (rdc.downloader.Status == DownloadFile.DownloadStatus.finished)
        {
            // The chapter id is read again from PlayerDataController and marked as downloaded
            // before the scene changes.
            Singleton<PlayerDataController>.Instance.AddChapterDL(Singleton<PlayerDataController>.Instance.GetChapterIDToDL());
            bDownloadingFiles = false;
            if (Singleton<PlayerDataController>.Instance.WasInLevel)
            {
                // WasInLevel is cleared before going back to the game, so a later download returns
                // to level selection instead.
                Singleton<PlayerDataController>.Instance.WasInLevel = false;
                UnityEngine.SceneManagement.SceneManager.LoadScene("game");
            }
            else
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("levelSelection");
            }

        }

        if (rdc.downloader.Status == DownloadFile.DownloadStatus.error)
        {
            bDownloadingFiles = false;
            rdc.downloader.CancelDownloads();
            ShowPopupError();
            UpdateProgressLabel(0);
        }
    }

    void OnClickClose(GameObject go)
    {
        // Downloads are cancelled before leaving so they do not run on after this screen is
        // unloaded.
        rdc.downloader.CancelDownloads();
        UpdateProgressLabel(0);
        bDownloadingFiles = false;
        UnityEngine.SceneManagement.SceneManager.LoadScene("levelSelection");
    }

    void ShowPopupError()
    {
        PopupManager.ShowPopup("popup_error_download");
    }

    void ShowPopupNotConnected()
    {
        PopupManager.ShowPopup("popup_error_connection");
    }

    #endregion
}
