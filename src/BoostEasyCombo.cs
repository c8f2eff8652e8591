using UnityEngine;

public class BoostEasyCombo : Boost {

	public static string SpriteName { get { return "boost_easy_off"; } }
	public static string BigSpriteName { get { return "boost_easy_off"; } }

	public override void SetSprite()
	{
		if (m_view != null)
		{
			m_view.SetSprite(SpriteName);
		}
	}

	public override string Type { get { return "boost_easy_combo"; } }

	/// <summary>
	/// Slows the combo timer on both the gauge and the score; the collider is disabled so it is
	/// used once per round until ReInit.
	/// </summary>
	public override void DoAction(object o)
	{
		//apply new time in combo GAUGE
		m_gc.guiHaut.gaugeCombo.UpdateTimeComboOut(10f);
		m_gc.GameplayBase.Score.UpdateTimeComboOut(10f);

		//the fx
		Singleton<FXManager>.Instance.ShowFXByName("fx_boost_easy_combo", 0f, -768f, false);
		Check(true);

		//inactivate this booster (can only use once per round)
		gameObject.GetComponent<Collider>().enabled = false;

		//show icon in gauge for 1 second
		this.Invoke("ShowIconGauge", 1.0f);
		Singleton<BoostManager>.Instance.PlaySFXBoostSound("SFX_BoostSlowCombo");
	}

	public void ShowIconGauge()
	{ 
		Singleton<GameController>.Instance.guiHaut.gaugeCombo.FXEasyCombo.SetActive(true);
	}
}
