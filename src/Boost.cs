/*
 * Base class for boosters. Each subclass supplies a sprite, a Type key and a DoAction effect,
 * while this class keeps the stock count on the BoostView and runs the click flow. Init needs the
 * view that Awake fetched. A click does nothing at game end, is only broadcast during the
 * tutorial, and is free in debug mode. Otherwise it spends one unit of stock or opens the buy
 * popup.
 */
using System;
using UnityEngine;

public abstract class Boost : MonoBehaviour
{
	protected BoostView m_view;
	protected GameController m_gc;

	void Awake()
	{
		m_view = GetComponent<BoostView>();
	}
	public abstract void SetSprite();
	public void Init(GameController _gc)
	{
		m_gc = _gc;
		SetSprite();
		UpdateQtyValue();
	}

	/// <summary>
	/// Unchecks the view and turns the collider back on, since a one-use booster turns it off after
	/// acting.
	/// </summary>
	public void ReInit()
	{
		Check( false );

		gameObject.GetComponent<Collider>().enabled = true;
	}

	protected void Check(bool isChecked)
	{
		m_view.Check(isChecked);
	}

	public abstract void DoAction(object o);

	public abstract string Type { get; }

	public void UpdateQtyValue()
	{
		int qty = Singleton<PlayerDataController>.Instance.GetCount("booster", Type);
		DebugExt.Log("update boost qty for type "+Type + " : "+qty);

		m_view.SetQty(qty);
	}

	private void OnClick()
	{
		if (Singleton<GameController>.Instance.GameplayBase.IsEndGame) return;
		if (Singleton<TutorialManager>.Instance.IsInTuto)
		{
			// Send a message to know that a boost has been clicked 
			Singleton<GlobalEventListener>.Instance.BroadcastEvent<string>("tuto_click_booster", Type);
			return;
		}

		if (Singleton<PlayerDataController>.Instance.DEBUG_MODE )
		{
			DoAction (null);
			Singleton<OpenGraphManager>.Instance.UseBooster(Type);
			return;
		}

		int qty = Singleton<PlayerDataController>.Instance.GetCount("booster", Type);

		// DoAction gets null here, so each subclass falls back to a target of its own. The view is
		// then set from the count read before spending, without reading it again.
		if (qty > 0)
		{
			DoAction(null);
			Singleton<PlayerDataController>.Instance.Spend("booster", Type, 1);
			// decrease the boost
			m_view.SetQty(qty - 1);
			Singleton<OpenGraphManager>.Instance.UseBooster(Type);

			int idLevel = Singleton<GameController>.Instance.levelDesc.idStory;
			TrackerManager.TrackEvent(
				"LEVEL",
				string.Format("LEVEL_{0}", idLevel),
				string.Format("USE_BOOSTER_{0}", Type.ToUpper()),
				string.Empty,
				string.Empty);

			// track the event specific to one booster
			// BOOSTER - BOOSTER_NAME_ACTION
			TrackerManager.TrackEvent(
				"BOOSTER",
				string.Format("BOOSTER_{0}", Type.ToUpper()),
				"USE",
				string.Empty,
				string.Empty);
		}
		else {
			//open the popup
			AddBooster.buyBoosterId = Type;
			Singleton<GameController>.Instance.ShowPopupBuyBoost();
		}
	}
}
