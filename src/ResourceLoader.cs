/*
 * Fetches the server's resource listing and queues individual file downloads.
 * LaunchResourceChecker stores the callbacks and sets a flag; Update starts the download coroutine
 * once the retry time has passed. A failed request is retried after resourceDownloadTryDelay
 * seconds. A successful listing is parsed into the ResourceDataController server list before the
 * success callback runs. PreloadChapterGraph builds ids for a chapter's level files and queues the
 * outdated ones. Init must run first, because it fetches the singletons used throughout.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;
using System;
using MiniJSON;
using System.Collections.Generic;

public class ResourceLoader : MonoBehaviour
{
	public const string ResourcePrefix = "resource";
    
	private MapDataController mdc;
	private ResourceDataController rdc;
	private bool startCheck;
	private bool downloadLaunched;
	public bool resourceFileDownloadSuccess;
	[SerializeField]
	private float resourceDownloadTryDelay = 5.0f;
	private float nextTryTime;
	private callbackResourceFileLoaded m_callback;
	private callbackResourceFileLoaded m_callbackError;
	public delegate void callbackResourceFileLoaded();
	public string jsonResourceFileUrl = "resource.json";
	private string PATH_IMG_PREVIEW = "resource/master/resource/map/img/";

	public void Init()
	{
		mdc = Singleton<MapDataController>.Instance;
		rdc = Singleton<ResourceDataController>.Instance;
		nextTryTime = 0;

		resourceFileDownloadSuccess = false;
	}

	public void LaunchResourceChecker(callbackResourceFileLoaded callback, callbackResourceFileLoaded callbackError)
	{
		startCheck = true;
		m_callback = callback;
		m_callbackError = callbackError;
	}
	
	/// <summary>
	/// After a success downloadLaunched stays true, so the listing is fetched only once. After a
	/// failure it is cleared, and the next attempt waits until nextTryTime.
	/// </summary>
	void Update()
	{
		if (startCheck && !downloadLaunched && Time.time > nextTryTime)
		{
			DebugExt.Log("Starting to download resource file");
			downloadLaunched = true;
			StartCoroutine(DownloadServerResourceList());
		}
	}

	

	private IEnumerator DownloadServerResourceList()
	{
		// The current time in the query string makes each request URL distinct, so a cached
		// response is not reused.
		WWW request = new WWW(
			rdc.downloader.GetServerFileBaseUrl() 
			+ jsonResourceFileUrl 
			+ "?"+DateTime.Now);

		yield return request;

		if (!string.IsNullOrEmpty(request.error))
		{
			DebugExt.LogError("Resource file could not be retrieved " + request.error + ", url = " + request.url);
			nextTryTime = Time.time + resourceDownloadTryDelay;
			downloadLaunched = false;
			// The error callback runs on every failed attempt while the retries continue.
			if (m_callbackError != null)
				m_callbackError();
			yield break;
		}

		LoadResource(request.text);
		resourceFileDownloadSuccess = true;

		if (m_callback != null)
			m_callback();
		// Only the success callback is cleared, so a later successful fetch would not call it
		// again.
		m_callback = null;
		yield break;
	}

	private void LoadResource(string jsonResource)
	{
		Dictionary<string, object> json = Json.Deserialize(jsonResource) as Dictionary<string, object>;

		if (json == null)
		{
			DebugExt.Log("Resource file issue");
		}

		ResourceDataController dataRessources = Singleton<ResourceDataController>.Instance;
		dataRessources.ResetServerResources();

		Dictionary<string, object> data = JsonUtil.GetDictionary(json, "data");

		List<object> resources = JsonUtil.GetList(JsonUtil.GetDictionary(data, "resources"), "res");

		foreach (Dictionary<string, object> jsonRes in resources)
		{
			Resource res = GetResource(jsonRes);
			if (res != null)
			{
				dataRessources.AddServerResource(res);
			}
		}
	}

	/// <summary>
	/// The listed id carries its extension, which is split off at the last dot:
	/// resource.master.a.png gives the id resource.master.a and the extension png. The path also
	/// loses its extension and query. A query in yyyyMMddHHmmss form becomes the date; a missing or
	/// unparsable one leaves the date null, and CompareDate then does not ask for an update.
	/// </summary>
	private Resource GetResource(Dictionary<string, object> jsonRes)
	{
		Resource res = new Resource();
		res.id = JsonUtil.GetString(jsonRes, "id");
		int i = res.id.LastIndexOf('.');
		res.extension = res.id.Substring(i + 1);
		res.id = res.id.Substring(0, i);
		string path = JsonUtil.GetString(jsonRes, "path");
		res.path = path.Substring(0, path.LastIndexOf('.'));
		res.size = JsonUtil.GetInt(jsonRes, "size");

		int j = path.IndexOf("?");
		if (j > 0)
		{
			string date = path.Substring(j + 1);
			try
			{
				DateTime dt = DateTime.ParseExact(date, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None);
				res.date = dt.ToString();
			}
			catch (Exception)
			{
				DebugExt.LogWarning("Could not parse date time from <" + date + ">");
			}
		}
		return res;
	}
	
	/// <summary>
	/// Queues map previews and level files for the player's current chapter, and level files for
	/// the next one.
	/// </summary>
	private void PreloadCurrentAndNextChapterFiles()
	{
		string levelId = Singleton<PlayerDataController>.Instance.GetLevel();
		ChapterData chapter;
		if (!string.IsNullOrEmpty(levelId))
		{
			chapter = mdc.GetChapter(levelId);
			PreloadChapterPreview(chapter);
			PreloadChapterGraph(chapter);
			chapter = mdc.GetNextChapter(levelId);
			PreloadChapterGraph(chapter);
		}
	}

	/// <summary>
	/// Each level's preview image is queued only when MustBeUpdated reports it as missing or older.
	/// </summary>
	private void PreloadChapterPreview(ChapterData chapter)
	{
		if (chapter == null)
		{
			return;
		}

		if (chapter.levels == null)
		{
			DebugExt.LogWarning("Chapter<" + chapter.id + "> has no level.");
			return;
		}

		for (int i = 0; i < chapter.levels.Count; i++)
		{
			LevelDesc ld = chapter.levels[i];
			string resourcePath;
			string resourceId;
			resourcePath = "resource/map/img/";
			resourceId = "resource.map.img." + ld.id;
			if (rdc.MustBeUpdated(resourceId, "png"))
			{	
				DownloadResource(resourcePath, ld.id, "png");
			}
		}
	}
	/// <summary>
	/// Puzzle and picture levels queue a background and a preview under level_new plus the level
	/// path. Other levels first need their spec file to load. They then queue a background, a
	/// preview, an atlas image with its text (the _sd atlas at SD resolution) and level_data under
	/// level_new/graph/&lt;preview&gt;.
	/// </summary>
	public void PreloadChapterGraph(ChapterData chapter)
	{
		if (chapter == null || chapter.levels == null)
		{
			return;
		}
		
		string resourceId;
		string graphPath;
		
		for (int i = 0; i < chapter.levels.Count; i++)
		{			
			LevelDesc ld = chapter.levels[i];
			DebugExt.Log ("Processing level "+ld.idStory+":"+ld.id);
			if (GameplayBase.IsPuzzle (ld.gameplay) || GameplayBase.IsPicture (ld.gameplay)) {
				string path = chapter.levels[i].path;
				resourceId = "resource.master.resource.level_new"+path;
				// Dots become slashes so the id works as a folder prefix; DownloadResource turns
				// it back into a dotted id.
				resourceId = resourceId.Replace('.','/');
				DownloadResource (resourceId, "0_bg", "png");
				if (GameplayBase.IsPuzzle (ld.gameplay)) {
					DownloadResource (resourceId, "preview_puzz", "png");
				} else {
					DownloadResource (resourceId, "preview", "png");
				}
			} else {
				TextFile textFile = Singleton<LevelDescLoader>.Instance.GetLevelSpecDataFile (chapter.levels [i].path);
				if (textFile == null) {
					DebugExt.LogWarning ("Could not find level spec data file for " + chapter.levels [i].path);
					continue;
				}
				if ((textFile is TextFile) && string.IsNullOrEmpty (textFile.text)) {
					DebugExt.LogError ("Could not find level spec data file for " + chapter.levels [i].path);
					continue;
				}
		
				resourceId = "resource.master.resource.level_new.graph." + chapter.levels [i].preview;
				resourceId = resourceId.Replace ('.', '/');
		
				graphPath = resourceId + "/";
				string _atlas;

				DownloadResource (graphPath, "0_bg", "png");
				DownloadResource (graphPath, "preview", "png");
				
				_atlas = "atlas";
				if (SetAtlases.currentResolution == SetAtlases.Resolution.SD)
				{
					_atlas = "atlas_sd";
				}
		
				DownloadResource (graphPath, _atlas, "png");
				DownloadResource (graphPath, _atlas, "txt");
				DownloadResource (graphPath, "level_data", "json");
			}
		}
	}
	
	/// <summary>
	/// Prefix resource/map/img/, id a and extension png give the id resource.map.img.a and the
	/// download path resource/map/img/a.png. After queuing, the path drops its extension so it
	/// matches local entries.
	/// </summary>
	private void DownloadResource(string resourcePathPrefix, string resourceId, string resourceExtension)
	{
		Resource res = new Resource();
		res.id = resourcePathPrefix  + resourceId;
		res.id = res.id.Replace("/", ".").Replace("\\", ".");


		res.path = resourcePathPrefix + resourceId + "." + resourceExtension;
		res.extension = resourceExtension;
		
		if (Singleton<ResourceDataController>.Instance.MustBeUpdated(res.id, res.extension))
		{
			rdc.downloader.Download(Application.persistentDataPath, res.path);
			res.path = resourcePathPrefix + resourceId;
			rdc.UpdateResource(res);
		}
	}
}
