/*
 * Holds the loaded Catalog and looks up a pack by exact id, returning null when no pack matches.
 */
using UnityEngine;

public class CatalogDataController : Singleton<CatalogDataController> {

	/*
	 * Data part 
	 * */
	public Catalog catalog;

	public CatalogPackData GetPackData(string id)
	{
		return catalog.packList.Find( delegate ( CatalogPackData element ){ 
			return element.id.Equals(id);
		});
	}
}
