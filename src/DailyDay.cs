/*
 * Fills one day tile: a localized day label with its number, a background sprite picked by state
 * (3 gives "vignette_daily_bonus_03") and a check mark.
 */
using UnityEngine;

public class DailyDay : MonoBehaviour 
{
	public UILabel labelDay;
	public UISprite pictoBack;
	public GameObject valide;

	public void Init( int day, int state, bool _checked )
	{
		labelDay.text = Localization.Get("COMMON_DAY") +" "+ day.ToString();
		pictoBack.spriteName = "vignette_daily_bonus_0"+state.ToString();
		valide.SetActive( _checked );
	}

	public void Check( bool value )
	{
		valide.SetActive( value );
	}
}
