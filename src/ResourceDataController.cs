/*
 * Keeps the catalogue of loadable resources and decides which files to fetch. Init merges the
 * resources built into the app with files found under the persistent data folder into a local
 * list, while ResourceLoader fills a server list from a downloaded listing.
 * CBResourceFileDownloaded compares the two lists, queues downloads on DownloadFile and marks each
 * queued entry as current in the local list. Load looks a resource up in the local list, reads it
 * from disk by extension and falls back to Unity's Resources folder, recording the source so
 * Unload can release it the right way. Init must run first, because the lists are null until then.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;


public class ResourceDataController 
: Singleton<ResourceDataController>
{
	
	public ResourcesData applicationResources; // Ressources de base embarquées dans l'application.
	public ResourcesData resourceNotNeed; // Ressources qui ne sont pas embarquées dans l'application et qui n'ont pas besoin d'etre dl.
	public DownloadFile downloader;	// Object responsable du telechargement des fichiers.
	public ResourceLoader resourceLoader; // Object responsable du dl du json de resources

	private ResourceList localResources; // liste des resources finales
	private ResourceList serverResources; // liste des ressources telechargées du serveur
	/// <summary>
	/// Entries that the missing-file pass skips, matched on id and extension.
	/// </summary>
	private ResourceList resourcesNoDL;
	
	public string mainConfigResourceId = "resource.master.resource.config.PlayerConfigurationJson";
	public string mainConfigResourceExtension = "json";
	public string appVersionPath = "AppVersion.asset";
	/// <summary>
	/// Ids left out of the update pass, so a newer server date never queues them again.
	/// </summary>
	public List<string> listException = new List<string>()
	{
		"resource.master.resource.atlas.user_interface_atlas_sd"
		, "resource.master.resource.atlas.map_atlas_sd"
	};

	protected ResourceDataController(){}

	/// <summary>
	/// The lists must exist before BuildLocalResourceList fills them; the loader and downloader are
	/// initialised afterwards.
	/// </summary>
	public void Init()
	{

		if (localResources == null)
		{
			localResources = new ResourceList();
		}
		if (serverResources == null)
		{
			serverResources = new ResourceList();
		}
		if (resourcesNoDL == null)
		{
			resourcesNoDL = new ResourceList();
		}

		BuildLocalResourceList();
		resourceLoader.Init();
		downloader.Init();
	}

	/// <summary>
	/// Embedded entries go in first, so a file on disk with the same id and extension refreshes
	/// that entry's date and size instead of adding a second one.
	/// </summary>
	private void BuildLocalResourceList()
	{
		localResources.resourceList.AddRange(applicationResources.resources.resourceList);

		string pathResource = Application.persistentDataPath;
		AddFileToResourceList(pathResource, localResources.resourceList);

		resourcesNoDL.resourceList.AddRange(resourceNotNeed.resources.resourceList);
	}
	
	/// <summary>
	/// Empties and rebuilds the local and no-download lists from the embedded sets and disk,
	/// leaving the server list untouched.
	/// </summary>
	public void ReInitListResources()
	{
		if (localResources == null)
		{
			localResources = new ResourceList();
		}
		if (serverResources == null)
		{
			serverResources = new ResourceList();
		}
		if (resourcesNoDL == null)
		{
			resourcesNoDL = new ResourceList();
		}

		localResources.resourceList.Clear();
		resourcesNoDL.resourceList.Clear();
		BuildLocalResourceList();
	}

	public void ResetServerResources()
	{
		serverResources = new ResourceList();
	}

	public void AddServerResource(Resource res)
	{
		serverResources.resourceList.Add(res);
	}

	/// <summary>
	/// Turns each file under path into a Resource. The id is the part from the last resource/master
	/// onward, without extension, with separators turned into dots. For
	/// .../resource/master/img/a.png the id is resource.master.img.a, the path is
	/// resource/master/img/a and the extension is png. Files without that segment and .meta files
	/// are skipped. An id and extension already in the list only gets its date and size updated.
	/// </summary>
	public static void AddFileToResourceList(string path, List<Resource> list)
	{
		Resource res;
		DateTime now = DateTime.Now;

		DirectoryInfo d = new DirectoryInfo(path);
		foreach (var file in d.GetFiles("*", SearchOption.AllDirectories))
		{
			string extension = Path.GetExtension(file.FullName).ToLower();

			if(extension.Equals(".meta"))
				continue;
			
			string fullPath = file.FullName;
			
			int indexOfPoint = fullPath.LastIndexOf(".");
			if (indexOfPoint > 0)
			{
				fullPath = fullPath.Substring(0, indexOfPoint);
			}
			
			// The last occurrence is used, so a nested copy of the segment gives the innermost id.
			int indexResource = fullPath.LastIndexOf("resource" + Path.DirectorySeparatorChar + "master");
			if (indexResource > 0)
			{
				fullPath = fullPath.Substring(indexResource);
			}
			else
			{
				continue;
			}

			res = new Resource();
			res.date = file.LastWriteTime.ToString();
			res.size = (int)file.Length;
			res.id = fullPath.Replace("/", ".").Replace("\\", ".");
			// The path is rebuilt from the id, so every dot left in the id becomes a folder
			// separator.
			res.path = res.id.Replace(".", "/");
			
			if (extension.Length > 0)
			{
				res.extension = extension.Substring(1);
			}
			else
			{
				res.extension = String.Empty;
			}
			
			Resource r = list.Find(delegate(Resource e)
			                       {
				return (e.id == res.id && e.extension == res.extension);
			});
			if (r != null)
			{
				r.date = res.date;
				r.size = res.size;
			}
			else
			{
				list.Add(res);
			}
		}
	}

	public void CheckResourceToUpdate()
	{
		if (resourceLoader != null)
		{
			resourceLoader.LaunchResourceChecker(CBResourceFileDownloaded, CBResourceFileError);
		}
	}

	/// <summary>
	/// Runs once the server listing is loaded, and queues the player config before anything else.
	/// The missing pass queues server entries absent locally, skipping ids containing _hd or
	/// .map.img., entries in the no-download list, and level graph files. The update pass queues
	/// local entries whose server copy has a later date, except graph files and listException ids.
	/// Each queued entry is recorded through UpdateResource, so the next check sees it as current.
	/// </summary>
	public void CBResourceFileDownloaded()
	{
		Resource res = null;

		DebugExt.Log("Callback Resource file downloaded");
		
		// telechargement de la config du serveur
		string configPath = mainConfigResourceId.Replace(".", "/") + "." + mainConfigResourceExtension;
		downloader.Download(Application.persistentDataPath, configPath);

		Debug.Log("MISSING *********************");
		for (int i = 0; i < serverResources.resourceList.Count; i++)
		{
			res = serverResources.resourceList[i];
			
			if (res.id.IndexOf("_hd") != -1 || res.id.IndexOf(".map.img.") != -1 
			|| resourcesNoDL.resourceList.Find(delegate(Resource e) { return (e.id == res.id && e.extension == res.extension); }) != null)
			{
				continue;
			}

			if (res.id.IndexOf(".level_new.graph.") == -1 && localResources.resourceList.Find(delegate(Resource e) { return (e.id == res.id && e.extension == res.extension); }) == null)
			{
				DebugExt.Log("id to dl " + res.id);
				
				downloader.Download(Application.persistentDataPath, res.path + "." + res.extension);
				UpdateResource(res);
			}
		}

		Debug.Log("UPDATE *********************");
		for (int i = 0; i < localResources.resourceList.Count; i++)
		{
			if (localResources.resourceList[i].id.IndexOf(".level_new.graph.") == -1)
			{
				if (listException.Contains(localResources.resourceList[i].id))
					continue;

				// Null when the server does not list this file; MustBeUpdated then returns false
				// and the file is kept.
				res = GetServerResource(localResources.resourceList[i].id, localResources.resourceList[i].extension);
				if (MustBeUpdated(localResources.resourceList[i], res))
				{
					downloader.Download(Application.persistentDataPath, res.path + "." + res.extension);
					UpdateResource(res);
				}
			}
		}

		Debug.Log("files to DL " + downloader.fileToDownloadTotal);
		// With nothing queued, the downloader is marked finished at once, so anything waiting on
		// it can continue without a transfer.
		if (downloader.fileToDownloadTotal == 0)
		{
			downloader.Status = DownloadFile.DownloadStatus.finished;
		}
		else
		{
			downloader.StartDownloadFiles();
		}
	}
	public void CBResourceFileError()
	{
		DebugExt.LogError("Resource file couldn't be loaded");
	}

	/// <summary>
	/// Reuses the listing if it was already fetched; otherwise it fetches the listing first. Either
	/// way, CBResourceLoaded then queues the chapter's level files.
	/// </summary>
	public void DownloadChapter()
	{
		if (resourceLoader != null)
		{
			if (resourceLoader.resourceFileDownloadSuccess)
			{
				CBResourceLoaded();
			}
			else	
			{
				resourceLoader.LaunchResourceChecker(CBResourceLoaded, CBResourceFileError);
			}
		}
	}
	/// <summary>
	/// Queues the files for the chapter the player data asks for, then starts the downloader or
	/// marks it finished if no files are left.
	/// </summary>
	public void CBResourceLoaded()
	{
		ChapterData chapter = Singleton<MapDataController>.Instance.GetChapterWithIdStory (Singleton<PlayerDataController>.Instance.GetChapterIDToDL ());
		if (chapter != null) {
			resourceLoader.PreloadChapterGraph (chapter);
		}

		if (downloader.fileToDownloadLeft == 0)
		{
			downloader.Status = DownloadFile.DownloadStatus.finished;
		}
		else
		{
			downloader.StartDownloadFiles();
		}
	}
	
	public void StartDownloadFiles()
	{
		downloader.StartDownloadFiles();
	}

	public bool MustBeUpdated(string resourceId, string extension)
	{
		Resource localRes = GetLocalResource(resourceId, extension);
		Resource serverRes = GetServerResource(resourceId, extension);

		return MustBeUpdated(localRes, serverRes);
	}

	/// <summary>
	/// Missing locally but listed on the server means download; not listed on the server means
	/// keep. Otherwise the decision rests on the dates: same day, local 10:00 and server 11:00
	/// gives true.
	/// </summary>
	private static bool MustBeUpdated(Resource localRes, Resource serverRes)
	{
		if (localRes == null && serverRes != null)
		{
			return true;
		}
		if (serverRes == null)
		{
			return false;
		}
		if (CompareDate(localRes.date, serverRes.date))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// An empty local date always counts as older, and an empty server date never does. Both
	/// strings are parsed with the current culture, the same culture ToString used to write them.
	/// </summary>
	private static bool CompareDate(string _local, string _server)
	{
		if (string.IsNullOrEmpty(_local))
		{
			return true;
		}
		if (string.IsNullOrEmpty(_server))
		{
			return false;
		}

		DateTime localDT = DateTime.Parse(_local);
		DateTime serverDT = DateTime.Parse(_server);

		return (localDT.CompareTo(serverDT) < 0);
	}

	
	/// <summary>
	/// Adds an unknown resource as it is. For a known one, it copies the size and, when the server
	/// lists it, the server date, so MustBeUpdated later sees equal dates and returns false.
	/// </summary>
	public void UpdateResource(Resource resource)
	{
		Resource localRes = GetLocalResource(resource.id, resource.extension);
		if (localRes == null)
		{
			localResources.resourceList.Add(resource);
		}
		else
		{
			localRes.size = resource.size; // peu etre faux
			// mise a jour de la la date en local avec la date du serveur
			Resource serverRes = GetServerResource(resource.id, resource.extension);
			if (serverRes != null)
			{
				localRes.date = serverRes.date;
			}
		}
	}

	public Resource GetLocalResource(string resourceId, string extension)
	{
		return localResources.resourceList.Find(delegate(Resource element)
		{
			return element.id.Equals(resourceId) && element.extension.Equals(extension);
		});
	}
	public Resource GetLocalResource(string resourceId)
	{
		return localResources.resourceList.Find(delegate(Resource element)
		{
			return element.id.Equals(resourceId);
		});
	}
	/// <summary>
	/// extension must hold two alternatives separated by '|', such as "jpg|png"; either one
	/// matches. Returns null before Init.
	/// </summary>
	public Resource GetLocalResourceWithPossibleExtension(string resourceId, string extension)
	{
		if (localResources == null)
			return null;

		string[] ext = extension.Split(new char[]{'|'});
		string ext1 = ext[0];
		string ext2 = ext[1];
		return localResources.resourceList.Find(delegate(Resource element)
		                                        {
			return (element.id.Equals(resourceId) && (element.extension == ext1 || element.extension == ext2));
		});
	}

	private Resource GetServerResource(string resourceId, string extension)
	{
		return serverResources.resourceList.Find(delegate(Resource element)
		{
			return element.id.Equals(resourceId) && element.extension.Equals(extension);
		});
	}
	
	/// <summary>
	/// An entry in the local list is read from persistent storage by its extension, unless T is
	/// TextAsset or UIAtlas, which always come from Resources. If that read gives nothing or an
	/// empty TextFile, Resources is tried; without a local entry, Resources is tried directly.
	/// loadedFromProject records which source supplied the object. An unlisted success gets a
	/// placeholder Resource that is not added to any list.
	/// </summary>
	public T Load<T>(string resourceId) where T : UnityEngine.Object
	{
		Resource localRes;
		T result = default(T);
		
		localRes = GetLocalRes<T>(resourceId);
		
		if (localRes == null)
		{
			result = TryApplicationLoad<T>(resourceId, out localRes);
			
			if (!EqualityComparer<T>.Default.Equals(result, default(T)))
			{
				if (!(result is TextFile) || !string.IsNullOrEmpty((result as TextFile).text))
				{
				if (localRes == null)
				{
					DebugExt.LogWarning("Local Resource has been loaded but is not listed : <" + resourceId + ">");
					
					localRes = new Resource();
					localRes.date = DateTime.Now.ToString();
					localRes.size = 0;
					localRes.id = resourceId;
					localRes.path = resourceId.Replace(".", "/");
					localRes.extension = String.Empty;
				}
				localRes.loadedFromProject = true;
				}
			}
			return result;
		}

		if (!(typeof(T) == typeof(TextAsset)) && !(typeof(T) == typeof(UIAtlas)))
		{
			localRes.loadedFromProject = false;

			switch (localRes.extension)
			{
				case "png":
				case "jpg":
					result = LoadTextureFile<T>(localRes);
					break;
				case "txt":
				case "json":
					result = LoadTextFile<T>(localRes);
					break;
				default:
					result = LoadSerializedAsset<T>(localRes);
					break;
			}
		}

		if (!EqualityComparer<T>.Default.Equals(result, default(T)))
		{
			if (!(result is TextFile) || !string.IsNullOrEmpty((result as TextFile).text))
			{
			if (localRes == null)
			{
				DebugExt.LogWarning("Local Resource has been loaded but is not listed : <" + resourceId + ">");

				localRes = new Resource();
				localRes.date = DateTime.Now.ToString();
				localRes.size = 0;
				localRes.id = resourceId;
				localRes.path = resourceId.Replace(".", "/");
				localRes.extension = String.Empty;
			}
			localRes.loadedFromProject = false;
			return result;
			}
		}

		// Reached when the disk read failed or was skipped; TryApplicationLoad also looks localRes
		// up again.
		result = TryApplicationLoad<T>(resourceId, out localRes);

		if (!EqualityComparer<T>.Default.Equals(result, default(T)))
		{
			if (!(result is TextFile) || !string.IsNullOrEmpty((result as TextFile).text))
			{
			if (localRes == null)
			{
				DebugExt.LogWarning("Local Resource has been loaded but is not listed : <" + resourceId + ">");
				
				localRes = new Resource();
				localRes.date = DateTime.Now.ToString();
				localRes.size = 0;
				localRes.id = resourceId;
				localRes.path = resourceId.Replace(".", "/");
				localRes.extension = String.Empty;
			}
			localRes.loadedFromProject = true;
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Adds the resource. prefix if it is missing and turns dots into slashes for Resources.Load,
	/// so map.img.a loads resource/map/img/a. TextFile and Texture accept either of two extensions,
	/// and other types match on id alone. The lookup only feeds the warnings and localRes, never
	/// the load itself.
	/// </summary>
	private T TryApplicationLoad<T>(string resourceId, out Resource localRes) where T : UnityEngine.Object
	{
		if (!resourceId.StartsWith(ResourceLoader.ResourcePrefix + "."))
		{
			resourceId = ResourceLoader.ResourcePrefix + "." + resourceId;
		}
		
		string path = resourceId.Replace('.', '/');
		string ext = string.Empty;

		if (typeof(T) == typeof(TextFile))
			ext = "txt|json";
		
		if (typeof(T) == typeof(Texture))
			ext = "jpg|png";
		
		if(ext != string.Empty)
			localRes = GetLocalResourceWithPossibleExtension(resourceId, ext);
		else
			localRes = GetLocalResource(resourceId);
		
		if (localRes == null)
		{
			DebugExt.LogWarning("Resource <" + resourceId + "> does not exists on listing !");
		}
		
		T result = default(T);


		result = LoadRes<T>(path);

		if (result != null && localRes == null)
		{
			DebugExt.LogError("Resource <" + resourceId + "> does not exists on listing but exists on Resources !");
		}

		return result;
	}

	/// <summary>
	/// The same id and extension lookup as TryApplicationLoad, without loading anything.
	/// </summary>
	private Resource GetLocalRes<T>(string resourceId) where T : UnityEngine.Object
	{
		Resource localRes = null;
		
		if (!resourceId.StartsWith(ResourceLoader.ResourcePrefix + "."))
		{
			resourceId = ResourceLoader.ResourcePrefix + "." + resourceId;
		}
		
		string path = resourceId.Replace('.', '/');
		string ext = string.Empty;

		if (typeof(T) == typeof(TextFile))
			ext = "txt|json";
		
		if (typeof(T) == typeof(Texture))
			ext = "jpg|png";
		
		if(ext != string.Empty)
			localRes = GetLocalResourceWithPossibleExtension(resourceId, ext);
		else
			localRes = GetLocalResource(resourceId);

		return localRes;
	}

	/// <summary>
	/// TextFile is built by wrapping the TextAsset loaded at that path. Other types are loaded
	/// directly, and the result is null when the loaded object is not a T.
	/// </summary>
	private T LoadRes<T>(string path) where T : UnityEngine.Object
	{
		T result = default(T);
		
		if (typeof(TextFile).Equals(typeof(T)))
		{
			TextAsset assetText = Resources.Load<TextAsset>(path);
			
			TextFile textFile = new TextFile(assetText);
			
			result = textFile as T;
		}
		else
		{
			result = Resources.Load(path, typeof(T)) as T;
		}

		return result;
	}

	/// <summary>
	/// Reads png or jpg bytes from persistent storage and decodes them; returns default when the
	/// file has not been downloaded yet.
	/// </summary>
	private T LoadTextureFile<T>(Resource localRes)
	{
		string path = Path.Combine(Application.persistentDataPath, localRes.path) + "." + localRes.extension;
		if (!File.Exists(path))
		{
			DebugExt.LogWarning("Texture Resource not preloaded:" + path);
			return default(T);
		}

		byte[] texByte = File.ReadAllBytes(path);
		Texture2D tex2D = new Texture2D(73, 73); // the size doesn't matter...
		tex2D.LoadImage(texByte);

		return (T)(System.Object)tex2D;
	}

	private T LoadTextFile<T>(Resource localRes)
	{
		string path = Path.Combine(Application.persistentDataPath, localRes.path) + "." + localRes.extension;
		if (!File.Exists(path))
		{
			DebugExt.LogWarning("Text Resource not preloaded:" + path);
			return default(T);
		}

		TextFile textFile = new TextFile(File.ReadAllText(path));

		return (T)(System.Object)textFile;
	}

	
	/// <summary>
	/// Deserializes the file with BinaryFormatter, with types resolved through AssetBinder. Any
	/// exception, including a rejected type, is logged and gives default.
	/// </summary>
	private T LoadSerializedAsset<T>(Resource localRes)
	{

		string path = Path.Combine(Application.persistentDataPath, localRes.path) + "." + localRes.extension;

		if (!File.Exists(path))
		{
			DebugExt.LogWarning("Serialized Resource not preloaded:" + path);
			return default(T);
		}
		
		try
		{
			var formatter = new BinaryFormatter();
			formatter.Binder = new AssetBinder();
			using var stream = File.Open(path, FileMode.Open);
			T bg = (T)formatter.Deserialize(stream);
			stream.Close();
			return bg;
		}
		catch (Exception e)
		{
			DebugExt.LogError("cannot deserialize file " + localRes.path + ", " + e.Message);
		}
		
		return default(T);
	}

	// A downloaded asset is one of the game's own types: the formatter builds those, with their numbers, strings
	// and lists, and no other type the file names.
	private class AssetBinder : SerializationBinder
	{
		/// <summary>
		/// Throwing here aborts Deserialize, so the surrounding catch turns an unresolved or
		/// refused type into a default result.
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName)
		{
			Type type = Type.GetType(typeName + ", " + assemblyName);
			if (type == null || !Allowed(type))
				throw new SerializationException("type not allowed in a resource file: " + typeName);
			return type;
		}

		/// <summary>
		/// Recurses through array elements and the argument of List&lt;&gt;. For example,
		/// List&lt;int[]&gt; passes through int, while any other generic, such as
		/// Dictionary&lt;,&gt;, fails.
		/// </summary>
		private static bool Allowed(Type type)
		{
			if (type.IsArray)
				return Allowed(type.GetElementType());
			if (type.IsGenericType)
				return type.GetGenericTypeDefinition() == typeof(List<>) && Allowed(type.GetGenericArguments()[0]);
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || type.Assembly == typeof(AssetBinder).Assembly;
		}
	}

	/// <summary>
	/// Objects read from disk, and unlisted ones, are destroyed. Ones from Resources are unloaded
	/// only when forced is true and the extension is not prefab; otherwise they are left in place.
	/// </summary>
	public void Unload<T>(T assetToUnload, string id, bool forced = true) where T: UnityEngine.Object
	{
		Resource res = GetLocalResource(id);
		if(res == null || !res.loadedFromProject)
			GameObject.Destroy(assetToUnload);
		else
		{
			if(res.extension == "prefab" || !forced)
				return;
			Resources.UnloadAsset(assetToUnload);
		}
	}
	
	/// <summary>
	/// Matches on id alone, so any extension counts.
	/// </summary>
	internal bool CheckResource (string resourceId)
	{
		return !(localResources.resourceList.Find (delegate (Resource element) {
			return element.id.Equals (resourceId);
		}) == null);
	}
	
	/// <summary>
	/// Returns 1 when the installed major version is below the configured minimum, and 0 when the
	/// majors match but the minor is below. Otherwise it returns -1, including when the config or
	/// version is missing. Installed 2.3 against minimum 2.5 gives 0, 1.9 against 2.0 gives 1, and
	/// 3.0 against 2.5 gives -1.
	/// </summary>
	internal int CheckVersion ()
	{
		PlayerConfigurationData config = Singleton <PlayerDataController>.Instance.playerConfiguration;

		if (config != null)
		{
			AppVersion version = Singleton<PlayerDataController>.Instance.version;
			
			if (version != null)
			{
				DebugExt.Log("checking version : "+version.majorVersion + "." + version.minorVersion + 
				" / " + config.minMajorVersion + "." + config.minMinorVersion);

				// major = esemble des ressources graphiques
				// minor = ensemble des niveaux et des sons

				if (version.majorVersion < config.minMajorVersion)
				{
					return 1; // force upade
				}
				if (version.majorVersion == config.minMajorVersion && version.minorVersion < config.minMinorVersion)

				{
					return 0; // proposal update
				}
			}
		}

	
		return -1; // no update
	}
	
	/// <summary>
	/// The disk half of Load with no Resources fallback. It returns default when the resource is
	/// not listed, and TextAsset or UIAtlas always give default.
	/// </summary>
	internal T LoadLocal<T>(string resourceId) where T : UnityEngine.Object
	{
		Resource localRes;
		
		T result = default(T);

		localRes = GetLocalRes<T>(resourceId);
		
		if (localRes == null)
		{
			return default(T);
		}
		
		if (!(typeof(T) == typeof(TextAsset)) && !(typeof(T) == typeof(UIAtlas)))
		{
			localRes.loadedFromProject = false;

			switch (localRes.extension)
			{
				case "png":
				case "jpg":
					result = LoadTextureFile<T>(localRes);
					break;
				case "txt":
				case "json":
					result = LoadTextFile<T>(localRes);
					break;
				default:
					result = LoadSerializedAsset<T>(localRes);
					break;
			}
		}

		return result;
	}
}
