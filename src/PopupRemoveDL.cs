/*
 * Popup that deletes downloaded resources. The OK button resets the player's chapter download
 * state and deletes the "resource" folder under Application.persistentDataPath with all its
 * contents. It then closes the popup and has ResourceDataController rebuild its resource list.
 */
using UnityEngine;

public class PopupRemoveDL : MonoBehaviour 
{
	public UILabel label_titre;
	public GameObject btnOk;

	void Start () 
	{
		UIEventListener.Get(btnOk).onClick = OnClickRemoveFiles;
	}

	void OnClickRemoveFiles(GameObject go)
	{
		// Disabling the collider stops a second click from running the deletion again.
		btnOk.GetComponent<Collider>().enabled = false;
		PlayerDataController pdc = Singleton<PlayerDataController>.Instance;
		pdc.ResetChapterDL();
		string myPath = Application.persistentDataPath + "/resource";

		System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(myPath);
		
		if (dir.Exists)
		{
			RemoveRecursive(dir);
			dir.Delete(true);
		}
		PopupManager.ClosePopup();

		Singleton<ResourceDataController>.Instance.ReInitListResources();
	}

	/// <summary>
	/// Works depth first: subfolders are emptied before this folder's files are deleted. The
	/// folders themselves are left for dir.Delete(true) in the caller.
	/// </summary>
	void RemoveRecursive(System.IO.DirectoryInfo di)
	{
		// remove directory
		System.IO.DirectoryInfo[] dirs = di.GetDirectories();
		if(dirs.Length>0)
		{
			foreach (System.IO.DirectoryInfo dir in dirs)
			{
				RemoveRecursive(dir);
			}
		}
		dirs = null;
		// remove files
		System.IO.FileInfo[] files = di.GetFiles();
		if(files.Length>0)
		{
			foreach (System.IO.FileInfo fi in files)
			{
				fi.Delete();
			}
		}
		files = null;
	}
}
