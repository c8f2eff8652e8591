/*
 * Runs a five-day daily reward cycle from a stored counter and last-claim time. Populate opens a
 * claim once a day has passed, resets the streak after two days, marks the day tiles and wires
 * both buttons. While waiting, Update refreshes the countdown and calls Populate again when it
 * runs out. A claim grants the reward for the counter, stores the new counter and time, and closes
 * the popup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DailyBonus : MonoBehaviour
{
	public List<DailyDay> listDays;
	
	public UILabel labelTimeLeft;
	public UILabel labelBtn;
	public GameObject btn;
	public GameObject btnClose;
	
	private bool needUpdateTimeLeft = false;
	
	private int m_counter;
	private DateTime m_date = DateTime.MinValue;
	
	void Start()
	{
		Populate();
	}
	
	private void Populate()
	{
		m_counter = 0;
		m_date = DateTime.MinValue;
		Singleton<PlayerDataController>.Instance.GetDailyBonusData( out m_counter, out m_date );
		
		bool initButton = false;
		TimeSpan ts = DateTime.Now - m_date;
		// A last claim 2.5 days ago restarts at day 1; 1.5 days ago keeps the streak, wrapping a
		// finished fifth day back to 0; under a day shows the countdown.
		if( ts.TotalDays >= 2 ) {
			m_counter = 0;
			m_date = DateTime.MinValue;
			initButton = true;
		} else if( ts.TotalDays >= 1 ) {
			initButton = true;
			if( m_counter >= 5 )
				m_counter = 0;
		} else {
			needUpdateTimeLeft = true;
			initButton = false;
		}
		
		// Days before the counter are checked and use sprite state 1, the current day uses state
		// 3, and later days use state 2.
		for( int i = 0; i < 5; i++ ) {
			if( i < m_counter ) {
				listDays[i].Init( i+1, 1, true );
			} else if( i == m_counter ) {
				listDays[i].Init( i+1, 3, false );
			} else {
				listDays[i].Init( i+1, 2, false );
			}
		}
		
		if( initButton ) {
			labelTimeLeft.text = string.Empty;
			UIEventListener.Get(btn).onClick = OnClickHarvest;
			// While a reward is open, the close button also claims it.
			UIEventListener.Get(btnClose).onClick = OnClickHarvest;
			labelBtn.text = Localization.Get("DAILYBONUS_BTN_RECOLT");
		} else {
			UpdateTimeLeft();
			labelBtn.text = Localization.Get("DAILYBONUS_BTN_WAIT");
			UIEventListener.Get(btn).onClick = OnClickClose;
			UIEventListener.Get(btnClose).onClick = OnClickClose;
		}
		
		
	}
	
	public void OnClickHarvest( GameObject go = null )
	{
		// Claimed under a day ago, e.g. by a first tap while the popup closes: nothing more to give.
		if( (DateTime.Now - m_date).TotalDays < 1 )
			return;
		if( m_counter >= 5 )
			m_counter = 0;
		
		m_date = DateTime.Now;
		
		GameResource r = null;
		// Counters 0 and 3 give a hint booster, 1 gives 5 hard currency, 2 gives a bomb booster
		// and 4 gives 7 hard currency.
		switch( m_counter ) {
		case 0:
			r = new GameResource( "booster", "boost_hint_ho", 1 );
			break;
		case 1:
			r = new GameResource( "currency", "hardcurrency", 5 );
			break;
		case 2:
			r = new GameResource( "booster", "boost_bombe", 1 );
			break;
		case 3:
			r = new GameResource( "booster", "boost_hint_ho", 1 );
			break;
		case 4:
			r = new GameResource( "currency", "hardcurrency", 7 );
			break;
		}
		
		if( r != null ) Singleton<PlayerDataController>.Instance.AddResource(r);
		
		m_counter++;
		// Stored after the increment, so the next claim gets the next day's reward.
		Singleton<PlayerDataController>.Instance.SetDailyBonusData( m_counter, m_date.ToString("yyyy-MM-dd HH:mm:ss") );
		
		PopupManager.ClosePopup();
	}
	
	public void OnClickClose( GameObject go = null )
	{
		needUpdateTimeLeft = false;
		Singleton<MapChapterSetter>.Instance.FXDailyBonus.SetActive(false);
		PopupManager.ClosePopup();
	}
	
	void Update()
	{
		if( needUpdateTimeLeft )
			UpdateTimeLeft();
	}
	
	private void UpdateTimeLeft()
	{
		TimeSpan ts = m_date.AddDays(1) - DateTime.Now;
		// Once the 24 h are over, the popup turns to the claim.
		if( ts.Ticks <= 0 ) {
			needUpdateTimeLeft = false;
			Populate();
			return;
		}
		string time = string.Format( "{0}h {1:00} min {2:00}s", ts.Hours, ts.Minutes, ts.Seconds );
		labelTimeLeft.text = time;
	}
}
