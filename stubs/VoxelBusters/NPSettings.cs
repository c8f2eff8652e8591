// Stand-in for the VoxelBusters Native Plugins NPSettings asset (outside code, not available here): the billing
// products come from the text asset Resources/NPSettings ({"billing":{"products":[{"id","price","currency"}]}}).
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace VoxelBusters.NativePlugins {
	public class NPSettings : ScriptableObject {
		static BillingSettings s_billing;

		public static BillingSettings Billing {
			get {
				if (s_billing == null)
					s_billing = LoadBilling();
				return s_billing;
			}
		}

		static BillingSettings LoadBilling() {
			List<BillingProduct> products = new List<BillingProduct>();
			TextAsset asset = Resources.Load<TextAsset>("NPSettings");
			Dictionary<string, object> root = asset != null ? MiniJSON.Json.Deserialize(asset.text) as Dictionary<string, object> : null;
			object billing, list;
			if (root != null && root.TryGetValue("billing", out billing) && billing is Dictionary<string, object>
				&& ((Dictionary<string, object>)billing).TryGetValue("products", out list) && list is List<object>) {
				foreach (object item in (List<object>)list) {
					Dictionary<string, object> p = item as Dictionary<string, object>;
					if (p == null)
						continue;
					object id, price, currency;
					BillingProduct product = new BillingProduct();
					product.ProductIdentifier = p.TryGetValue("id", out id) ? id as string : null;
					product.Price = p.TryGetValue("price", out price) && price != null ? Convert.ToSingle(price, CultureInfo.InvariantCulture) : 0f;
					product.CurrencyCode = p.TryGetValue("currency", out currency) ? currency as string : null;
					products.Add(product);
				}
			}
			BillingSettings settings = new BillingSettings();
			settings.Products = products.ToArray();
			return settings;
		}
	}
}
