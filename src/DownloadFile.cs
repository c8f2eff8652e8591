using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Queue of files to fetch from the content server into a local folder; StartDownloadFiles fetches
/// them one by one and Status tells the pollers how it went.
/// </summary>
public class DownloadFile : MonoBehaviour {
	public DownloadStatus Status;
	public int fileToDownloadTotal;
	public int fileToDownloadLeft;

	// url -> local file
	private List<KeyValuePair<string, string>> m_queue = new List<KeyValuePair<string, string>>();
	private Coroutine m_running;
	private bool m_downloading;

	public void Init()
	{
		CancelDownloads();
		fileToDownloadTotal = 0;
		fileToDownloadLeft = 0;
		// Not finished yet: the pollers wait until the resource check has queued and fetched its files.
		Status = DownloadStatus.inProgress;
	}

	public void Download(string path, string file)
	{
		KeyValuePair<string, string> item = new KeyValuePair<string, string>(GetServerFileBaseUrl() + file, Path.Combine(path, file));
		if (m_queue.Contains(item))
			return;

		// A file queued while nothing is pending starts a new batch.
		if (m_queue.Count == 0 && !m_downloading)
			fileToDownloadTotal = 0;

		m_queue.Add(item);
		fileToDownloadTotal++;
		fileToDownloadLeft = m_queue.Count;
	}

	public void StartDownloadFiles()
	{
		Status = DownloadStatus.inProgress;
		if (!m_downloading)
		{
			m_downloading = true;
			m_running = StartCoroutine(DownloadQueue());
		}
	}

	public void CancelDownloads()
	{
		if (m_running != null)
			StopCoroutine(m_running);
		m_downloading = false;
		m_queue.Clear();
	}

	// GAME_CONTENT_URL: a file:// folder or an http:// base on this machine; default the "content" folder of the
	// working directory.
	public string GetServerFileBaseUrl()
	{
		string url = Environment.GetEnvironmentVariable("GAME_CONTENT_URL");
		if (string.IsNullOrEmpty(url))
			url = new Uri(Path.Combine(Environment.CurrentDirectory, "content")).AbsoluteUri;
		if (!url.EndsWith("/"))
			url += "/";
		return url;
	}

	private IEnumerator DownloadQueue()
	{
		while (m_queue.Count > 0)
		{
			KeyValuePair<string, string> item = m_queue[0];
			WWW request = new WWW(item.Key);
			yield return request;

			if (!string.IsNullOrEmpty(request.error))
			{
				DebugExt.LogError("Download failed " + request.url + " : " + request.error);
				m_downloading = false;
				Status = DownloadStatus.error;
				yield break;
			}

			Directory.CreateDirectory(Path.GetDirectoryName(item.Value));
			File.WriteAllBytes(item.Value, request.bytes);
			DebugExt.Log("Downloaded " + item.Value);

			m_queue.RemoveAt(0);
			fileToDownloadLeft = m_queue.Count;
		}
		m_downloading = false;
		Status = DownloadStatus.finished;
	}

	public enum DownloadStatus { inProgress, finished, error }
}
