/*
 * Store pack with an icon, an Open Graph URL, resource and action lists, price entries and a
 * single GameResource cost.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CatalogPackData : Descriptible {
	public string iconName;
	public string urlOpenGraph;
	public List<GameResource> resourceList;
	public List<GameResource> actionList;
	public List<PriceData> priceList;
	public GameResource cost;
}
