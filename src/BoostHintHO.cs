/*
 * Magnifier hint booster that picks the named object when a string is passed, otherwise a random
 * one, then resets the board zoom and puts a magnifying-glass effect on it. Picture levels target
 * the PicturePiece's GameObject. Other levels look the prop up in the scene by its id.
 */
using UnityEngine;

public class BoostHintHO : Boost {

	public static string SpriteName { get { return "boost_loupe_off"; } }
	public static string BigSpriteName { get { return "boost_loupe_off"; } }

	public override void SetSprite()
	{
		if (m_view != null)
		{
			m_view.SetSprite(SpriteName);
		}
	}

	public override string Type { get { return "boost_hint_ho"; } }

	public override void DoAction(object o)
	{
		object obj = null;
		int radius = 0;
		if (o != null && o is string)
		{
			obj = m_gc.Gameplay.GetObject((string)o);
			// The radius is 1000 only for a named target. A random fallback keeps radius 0.
			radius = 1000;
		}

		if (obj == null)
		{
			obj = m_gc.Gameplay.GetRandomObject();
		}

		if (obj != null)
		{
			// scale the board a little bit
			Singleton<SceneManager>.Instance.bg.ResetZoom();
			Singleton<BoostManager>.Instance.PlaySFXBoostSound("SFX_BoostLoupe");

			GameObject target = null;
			// check the gameplay
			if (GameplayBase.IsPicture(Singleton<GameController>.Instance.levelDesc.gameplay))
			{
				PicturePiece picturePiece = obj as PicturePiece;
				if (picturePiece != null)
				{
					target = picturePiece.gameObject;
				}

				// magnify it
				Singleton<FXManager>.Instance.AddFXMagnifyingGlass(target, radius);
			}
			else {
				PropsData props = obj as PropsData;

				if (props != null)
				{
					FindObject findObject = Singleton<SceneManager>.Instance.GetObjectById(props.id);
					// magnify it
					Singleton<FXManager>.Instance.AddFXMagnifyingGlass(findObject, radius);
				}
			}
		}	
	}
}
