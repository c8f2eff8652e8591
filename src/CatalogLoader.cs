/*
 * Reads the catalog text resource once, parses it with MiniJSON and appends one CatalogPackData
 * per pack entry to CatalogDataController's catalog. Each pack gets its descriptive fields, icon,
 * Open Graph url, resource and action lists, one cost and a price list.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class CatalogLoader : Singleton<CatalogLoader> {
	public const string PATH_CATALOG = "resource.master.resource.catalog.catalog";
	/// <summary>
	/// This flag is static, so the load happens once per process. It is set only after LoadCatalog
	/// returns, so a load that throws is tried again on the next Init.
	/// </summary>
	static bool mStarted = false;

	public void Init()
	{
		if (mStarted == false)
		{
			TextFile file = ResourceDataController.Instance.Load<TextFile>(PATH_CATALOG);
			LoadCatalog(file.text);
			mStarted = true;
		}
	}

	void LoadCatalog(string file)
	{
		Dictionary<string, object> jsonFile = Json.Deserialize(file) as Dictionary<string, object>;
		// A parse failure is only logged, and the lookups below still run on the null result.
		if (jsonFile == null)
		{
			DebugExt.Log ("Catalog issue");
		}

		// Pack entries sit at catalog, then packs, then pack in the JSON.
		List<object> jsonPackList = JsonUtil.GetList(JsonUtil.GetDictionary(JsonUtil.GetDictionary (jsonFile, "catalog"), "packs"), "pack");

		CatalogDataController catalogDataCtrl = CatalogDataController.Instance;

		if (catalogDataCtrl == null)
		{
			return;
		}

		if (catalogDataCtrl.catalog == null)
		{
			catalogDataCtrl.catalog = new Catalog();
		}
		
		Catalog catalog = catalogDataCtrl.catalog;

		// for each jsonPack save the data
		for (int i = 0; i < jsonPackList.Count; i++)
		{
			CatalogPackData pack = new CatalogPackData();

			Dictionary<string, object> jsonPack = jsonPackList[i] as Dictionary<string, object>;

			pack = JsonUtil.FillDescriptible(jsonPack, pack);
			pack.iconName = JsonUtil.GetString(jsonPack, "icon");
			pack.urlOpenGraph = JsonUtil.GetString(jsonPack, "urlOpenGraph");

			Dictionary<string, object> jsonItems = JsonUtil.GetDictionary (jsonPack, "resources");

			// Lists are created only when their section exists, so a pack without resources or
			// actions keeps CatalogPackData's own value.
			if (jsonItems != null)
			{			
				pack.resourceList = new List<GameResource> ();

				JsonUtil.GetGameResources(jsonItems, pack.resourceList, "resource");
			}

			Dictionary<string, object> jsonActions = JsonUtil.GetDictionary (jsonPack, "actions");
			if (jsonActions != null)
			{			
				pack.actionList = new List<GameResource> ();
				
				JsonUtil.GetGameResources(jsonActions, pack.actionList, "action");
			}

			Dictionary<string, object> jsonCost = JsonUtil.GetDictionary (jsonPack, "costs");
			if (jsonCost != null)
			{	
				pack.cost = JsonUtil.GetGameResource(JsonUtil.GetDictionary(jsonCost, "cost"));
			}

			Dictionary<string, object> jsonPrice = JsonUtil.GetDictionary (jsonPack, "prices");
			if (jsonPrice != null)
			{	
				pack.priceList =  new List<PriceData>();
				// price may be an array or a single object, and both end up in priceList; one
				// object gives a list of one.
				if(JsonUtil.IsList(jsonPrice, "price"))
				{
					List<object> prices = JsonUtil.GetList(jsonPrice, "price");
					for(int j = 0 ; j < prices.Count ; j++)
					{
						Dictionary<string, object> jsonPriceTemp = prices[j] as Dictionary<string ,object>;
						PriceData data = GetPriceData(jsonPriceTemp);
						pack.priceList.Add(data);
					}				
				}
				else
				{
					PriceData data = GetPriceData(JsonUtil.GetDictionary(jsonPrice, "price"));
					pack.priceList.Add(data);
				}
			}
			
			// Packs are appended, so a second load would add duplicates; mStarted prevents that
			// through Init.
			catalog.packList.Add(pack);
		}
	}

	/// <summary>
	/// Copies currency and value as strings, without parsing value.
	/// </summary>
	public static PriceData GetPriceData(Dictionary<string, object> jsonPrice)
	{
		PriceData price = new PriceData();
		price.currency = JsonUtil.GetString(jsonPrice, "currency");
		price.value = JsonUtil.GetString(jsonPrice, "value");
		return price;
	}
}
