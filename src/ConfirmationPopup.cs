/*
 * Shows the icon of the current sales event's pack, closing the popup when the event or its pack
 * is missing.
 */
using UnityEngine;

public class ConfirmationPopup : MonoBehaviour
{
	public UITexture img;

	void Start()
	{
		Populate();
	}

	private void Populate()
	{
		SalesEventData promo = Singleton<SalesEventDataController>.Instance.GetCurrentEvent();

		if (promo == null)
		{
			DebugExt.Log("couldn't load promo data ");
			PopupManager.ClosePopup();
			return;
		}

		CatalogPackData pack = Singleton<CatalogDataController>.Instance.GetPackData(promo.idPack);

		if (pack == null)
		{
			DebugExt.Log("couldn't load pack " + promo.idPack);
			PopupManager.ClosePopup();
			return;
		}
		string path = "resource.master.resource." + pack.iconName;
		// Drops the last four characters, e.g. "packs/gold.png" gives
		// "resource.master.resource.packs/gold".
		path = path.Substring(0, path.Length - 4 );


		DebugExt.Log("path img :" + path);

		Texture textureIcon = Singleton<ResourceDataController>.Instance.Load<Texture>(path);



		// If loading fails, img keeps its current texture.
		if(textureIcon != null)
		{
			img.mainTexture = textureIcon;
		}

	}
}
