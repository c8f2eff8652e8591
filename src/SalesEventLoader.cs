/*
 * Reads the sales catalogue JSON once through ResourceDataController and adds one SalesEventData
 * for each object under data.events.event to SalesEventDataController.salesEventList. For each
 * entry it copies the identifiers, dates, duration, carence and discount, plus optional old prices
 * and conditions. The old prices and conditions each accept either a list or a single object under
 * their key. Because mStarted is static, the loading happens only once even if another loader
 * instance calls Init. The controller's Init must run after this so that its typed lists see the
 * entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class SalesEventLoader : Singleton<SalesEventLoader> {
		#region Resource catalogs name
		public const string PATH_SALES = "resource.master.resource.catalog.sales";

        #endregion

		[SerializeField]
		private TextAsset salesEventFile;
		protected SalesEventLoader () { }

		static bool mStarted = false;
		public void Init () {
				if (!mStarted) {
						TextFile textFile = Singleton<ResourceDataController>.Instance.Load<TextFile>(PATH_SALES);
						LoadSalesEvent(textFile.text);
						mStarted = true;
				}
		}

		private void LoadSalesEvent (string textFile) {
				var dico = MiniJSON.Json.Deserialize (textFile) as Dictionary<string, object>;
				if (dico == null) {
						DebugExt.Log ("Sales event issue");
				}
				var events = JsonUtil.GetList (JsonUtil.GetDictionary (JsonUtil.GetDictionary (dico, "data"), "events"), "event");

				var salesEventDataController = Singleton<SalesEventDataController>.Instance;
				if (salesEventDataController == null) {
						return;
				}
				// New entries are appended, so any entries already in the list are kept.
				if (salesEventDataController.salesEventList == null) {
						salesEventDataController.salesEventList = new List<SalesEventData> ();
				}

				var mSalesEventList = salesEventDataController.salesEventList;

				var list = events;
				for (int i = 0; i < list.Count; i++) {
						SalesEventData sales = new SalesEventData ();

						var salesEvent = list [i] as Dictionary<string, object>;
						sales.name = JsonUtil.GetString (salesEvent, "name");
						sales.idPack = JsonUtil.GetString (salesEvent, "id_pack");
						sales.type = JsonUtil.GetString (salesEvent, "type");

						sales.dateBegin = JsonUtil.GetDateTime (salesEvent, "date_begin");
						sales.dateEnd = JsonUtil.GetDateTime (salesEvent, "date_end");
						sales.duration = JsonUtil.GetFloat (salesEvent, "duration");
						sales.carence = JsonUtil.GetFloat (salesEvent, "carence");
						sales.discount = JsonUtil.GetInt (salesEvent, "discount");

						var oldPrices = JsonUtil.GetDictionary (salesEvent, "old_prices");
						if (oldPrices != null) {
								sales.oldPrices = new List<PriceData> ();
								// This builds one PriceData for each element when "price" is an
								// array. For a single object it builds just one PriceData.
								if (JsonUtil.IsList (oldPrices, "price")) {
										var oldPricesList = JsonUtil.GetList (oldPrices, "price");
										for (int j = 0; j < oldPricesList.Count; j++) {
												var oldPrice = oldPricesList [j] as Dictionary<string, object>;
												PriceData pData = CatalogLoader.GetPriceData (oldPrice);
												sales.oldPrices.Add (pData);
										}
								}
								else {
										var oldPrice = JsonUtil.GetDictionary (oldPrices, "price");
										PriceData pData = CatalogLoader.GetPriceData (oldPrice);
										sales.oldPrices.Add (pData);
								}
						}
				
						var conditions = JsonUtil.GetDictionary (salesEvent, "conditions");
						if (conditions != null) {
								sales.conditions = new List<GameCondition> ();
								if (JsonUtil.IsList (conditions, "condition")) {
										var conditionsList = JsonUtil.GetList (conditions, "condition");
										for (int k = 0; k < conditionsList.Count; k++) {
												var condition = conditionsList [k] as Dictionary<string, object>;

												sales.conditions.Add (JsonUtil.GetGameCondition(condition));
										}
								} 
								else {
										// A single condition object is added only when it is
										// present, so an empty list can result, and
										// CheckPromoConditions then skips the condition check.
										var condition = JsonUtil.GetDictionary(conditions, "condition");
										if (condition != null) {
												var gc = JsonUtil.GetGameCondition(condition);
												sales.conditions.Add(gc);
										}
								}
						}

						mSalesEventList.Add (sales);
				}
		}
}
