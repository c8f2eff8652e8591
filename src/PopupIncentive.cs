/*
 * Booster offer popup that leads to the lose popup. Populate rolls a 20% chance of a promo and
 * picks a random unlocked booster of the level other than the shield. It then shows that booster's
 * catalog pack with quantity, price and icon. Closing, cancelling and finishing the purchase
 * feedback all end by opening the "lose" popup. m_pack is the offered pack, m_packBase is the
 * regular pack used as the reference price in promo mode, and m_resource is the first resource of
 * m_pack.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupIncentive : MonoBehaviour 
{
	public UILabel price;
	public UILabel pricePromo;
	public UISprite cadreNormal;
	public UISprite cadrePromo;
	public UISprite redLine;
	public UILabel txtPromo;
	public UILabel txtQty;
	public UILabel txtDesc;
	public UseEmerald btnBuy;
	public GameObject btnCancel;
	public GameObject btnClose;
	public UISprite icon;

	private bool m_promo;
	private GameResource m_resource;
	private CatalogPackData m_pack;
	private CatalogPackData m_packBase;

	// Use this for initialization
	void Start () 
	{
		Populate();
	}

	private void Populate()
	{
		// Range(0, 100) returns 0 to 99, so values 0 to 19 make a promo: 20 chances in 100.
		int rand = UnityEngine.Random.Range(0, 100);
		DebugExt.Log("random promo = " + rand);
		if (rand<20)
		{
			m_promo = true;
		}
		DebugExt.Log("promo :" + m_promo);
		ShowPromo(m_promo);

		GetBoosterData(m_promo);
		// Covers both having no eligible booster and a pack id missing from the catalog; in either
		// case the popup goes straight to the lose popup.
		if(m_pack == null || m_resource == null)
		{
			DebugExt.Log("cannot show booster incentive popup");
			OnClosePopup(null);
			return;
		}
		txtDesc.text = Localization.Get(m_pack.description);

		int costProduct = m_pack.cost.qty;
		// The reference price defaults to twice the offered cost (15 gives 30), unless a regular
		// pack was found, in which case its cost is used.
		int costWithPromo = costProduct*2;

		if (m_packBase !=null)
		{
			costWithPromo = m_packBase.cost.qty;
		}

		int quantityValue = m_resource.qty;
		txtQty.text = "x" + quantityValue;
		price.text = "" + costProduct;

		if (m_promo)
		{
			pricePromo.text = "" + costWithPromo;
		}
		
		icon.spriteName = BoostManager.GetSpriteNameBooster(m_resource.value, true);
		
		UIEventListener.Get(btnClose).onClick = OnClosePopup;
		UIEventListener.Get(btnCancel).onClick = OnClosePopup;

		btnBuy.pack = m_pack;
		btnBuy.Callback = OnBoosterBought;
	}

	private void GetBoosterData(bool isPromo)
	{
		LevelDesc l = Singleton<GameController>.Instance.levelDesc;

		List<string> toBuy = new List<string>();
		BoosterData d = null;
		foreach( string b in l.boostsInGame)
		{
			d = Singleton<EntitiesDataController>.Instance.GetBoostData( b );
			//if booster has required conditions
			if( Singleton<PlayerDataController>.Instance.CheckCost( d.unlockConditions ) )
			{
				if (b!="boost_shield")
					toBuy.Add(b);
			}
		}

		string packIdBase = "";
		if (toBuy.Count == 0)
			return;
		int rand = UnityEngine.Random.Range(0, toBuy.Count);
		DebugExt.Log("random = " + rand);
		// For example, "boost_bombe" gives "vtf_pack_boost_bombe", and
		// "vtf_pack_boost_bombe_promo" in promo mode.
		packIdBase = "vtf_pack_" + toBuy[rand];
		
		if (isPromo)
		{
			m_pack = Singleton<CatalogDataController>.Instance.GetPackData(packIdBase+"_promo");
			m_packBase = Singleton<CatalogDataController>.Instance.GetPackData(packIdBase);
		}
		else
		{
			m_pack = Singleton<CatalogDataController>.Instance.GetPackData(packIdBase);
		}

		if (m_pack!=null && m_pack.resourceList.Count>0)
		{
			m_resource = (m_pack.resourceList)[0]; 
		}
	}

	private void ShowPromo(bool bShow)
	{
		cadreNormal.enabled = !bShow;
		cadrePromo.enabled = bShow;
		redLine.enabled = bShow;
		txtPromo.enabled = bShow;
		pricePromo.enabled = bShow;
	}
	
	private void OnClosePopup( GameObject go )
	{
		// The purchase path also ends here, through OnFeedbackDone.
		PopupManager.ClosePopup(false);
		PopupManager.ShowPopup ("lose");
	}

	private void OnBoosterBought()
	{
		// Static fields hand the pack and the return callback to the feedback popup before it is
		// shown.
		BoosterFeedbackPopup.pack = m_pack;
		BoosterFeedbackPopup.s_callback = OnFeedbackDone;
		PopupManager.ClosePopup(false);
		PopupManager.ShowPopup( "popup_feedBack_booster" );
	}

	private void OnFeedbackDone()
	{
		OnClosePopup(null);
	}
}
