/*
 * Bomb booster that resolves one object: the named one when a string is passed, otherwise a random
 * one from the gameplay. It plays flash, lightning and sound, then hands the object to
 * PropsClicked as if the player had clicked it.
 */
using UnityEngine;

public class BoostBombe : Boost
{
	public static string SpriteName { get { return "boost_bombe_off"; } } 
	public static string BigSpriteName { get { return "boost_bombe_off"; } }

	public override void SetSprite()
	{
		if (m_view != null)
		{
			m_view.SetSprite(SpriteName);
		}
	}

	public override void DoAction(object o)
	{
		object obj = null;

		if (o != null && o is string)
		{
			obj = m_gc.Gameplay.GetObject((string)o);
		}

		if (obj == null)
		{
			obj = m_gc.Gameplay.GetRandomObject();
		}

		// When neither lookup gives an object, nothing happens and no effect plays.
		if (obj == null)
			return;

		// animate the gellule in the gameplay
		if (GameplayBase.IsHO(m_gc.levelDesc.gameplay))
		{
			m_gc.guiHaut.gelluleManager.ShowFXLightning(obj as PropsData);
		}

		Singleton<FXManager>.Instance.ShowFlash();
		m_gc.Gameplay.PropsClicked(obj, false);
		Singleton<BoostManager>.Instance.PlaySFXBoostSound("SFX_BoostThunder");
	}

	public override string Type { get { return "boost_bombe"; } }
}
