/*
 * Drives one slot in the list of objects to find, showing either a localized prop name or a
 * picture fragment, plus a combo frame, a bonus icon, a bomb countdown and effects. SetObject
 * stores the object and picks the display path by its runtime type, and ClearGellule empties the
 * slot. The stored object is also the occupancy marker that GelluleManager tests to find free and
 * matching slots. ShowFXLightning and Update share m_fxIsOn to hide the label while the lightning
 * plays and restore it afterwards.
 */
using UnityEngine;

public class Gellule : MonoBehaviour
{
	public UILabel m_label;
	public UISprite m_gelluleSprite;
	public UISprite m_bonusSprite;
	public UISprite m_bombeSprite;
	public UILabel m_bombeLabel;

	public UITexture m_texture;

	public UISpriteAnimation m_animLightning;
	public ParticleSystem m_animSparkling;
	public ParticleSystem m_animExplosion;
	public ParticleSystem m_animAlmostExplose;

	/// <summary>
	/// Current content of the slot; null means the slot is free for the next object.
	/// </summary>
	private object m_obj;
	/// <summary>
	/// Set by ShowFXLightning and cleared by Update once the lightning animation has stopped.
	/// </summary>
	private bool m_fxIsOn;
	
	public void Start()
	{	

	}
	
	public void Hide()
	{
		if(m_label != null)
		{
			m_label.enabled = false; // enabled => hide
		}		
		if(m_gelluleSprite != null)
		{
			m_gelluleSprite.enabled = false; // enabled => hide
		}
		
		if(m_bonusSprite != null)
		{
			m_bonusSprite.enabled = false; // enabled => hide
		}	

		if(m_texture != null)
		{
			m_texture.enabled = false;
		}
	}
	
	public void Show(bool assignType = true)
	{
		if(m_label != null)
		{
			m_label.enabled = true;
		}
		if(m_gelluleSprite != null)
		{
			m_gelluleSprite.enabled = true;
		}
		if(m_bonusSprite != null)
		{
			m_bonusSprite.enabled = true;
		}
		if(m_texture != null)
		{
			m_texture.enabled = true;
		}

		// Resetting to combo type 0 restores the default frame and white label, so no combo look
		// from a previous object is left.
		if(assignType)
		{
			ShowComboGellule(0);
		}
	}
	
	/// <summary>
	/// Clearing m_obj frees the slot. Hiding is left to _isEmpty because a slot that is about to be
	/// refilled stays visible.
	/// </summary>
	public void ClearGellule(bool _isEmpty)
	{
		m_obj = null;
		HideBomb();
		if (_isEmpty)
		{
			Hide();
		}
	}
	
	public object Object
	{
		get
		{
			return m_obj;
		}
	}
	
	public void SetObject(object value, string labelText = "", bool flipX = false, bool flipY = false)
	{
		m_obj = value;
		
		// Props
		if(value is PropsData)
		{
			PropsData data = value as PropsData;
			
			// An explicit labelText wins, which is how GelluleManager passes sortilege text.
			// Otherwise the prop's textId is localized.
			m_label.text = labelText != string.Empty ? labelText : Localization.Get(data.textId); 
			Show();
		}
		// Picture
		else if (value is PicturePiece)
		{
			PicturePiece piece = value as PicturePiece;
			m_texture.mainTexture = piece.Tex.mainTexture;
			m_texture.uvRect = piece.Tex.uvRect;
			Show(false);
			// Flipping mirrors the texture with a negative scale and shifts it 150 units along
			// each flipped axis. With flipX only, scale is (-1,1,1) and position is (150,0,0).
			m_texture.transform.localScale = new Vector3(1*(flipX?-1:1), 1*(flipY?-1:1), 1);
			m_texture.transform.localPosition = new Vector3(flipX?150:0, flipY?-150:0, 0);
		}
	}

	/// <summary>
	/// Reloads the plain localized name, so any labelText override given to SetObject is replaced.
	/// </summary>
	private void OnLocalize()
	{
		if(m_obj is PropsData)
		{
			m_label.text = Localization.Get((m_obj as PropsData).textId);
		}
	}

	public void SetText(string labelText = "")
	{
		m_label.text = labelText;
	}

	/// <summary>
	/// Types 1 to 3 pick a combo frame with black text, and type 0 is the default frame with white
	/// text. Any other value changes nothing.
	/// </summary>
	public void ShowComboGellule(int type)
	{
		switch (type)
		{
		// 0 - Taille
		case 1:
			m_gelluleSprite.spriteName = "guibas_object2";
			m_label.color = Color.black;
			break;
		// 1 - Spécial HO
		case 2:
			m_gelluleSprite.spriteName = "guibas_object3";
			m_label.color = Color.black;
			break;
		// 2 - Sens
		case 3:
			m_gelluleSprite.spriteName = "guibas_object4";
			m_label.color = Color.black;
			break;
		case 0:
			m_gelluleSprite.spriteName = "fond_popup_intro_level_cadre_noir";
			if(m_label != null)
			{
				m_label.color = Color.white;
			}
			break;
		}
	}

	/// <summary>
	/// Unknown types leave the sprite name empty. The log reads m_obj as PropsData, so a prop must
	/// already be set.
	/// </summary>
	public void ShowHOBonus(string _type)
	{
		string sprite = string.Empty;
		switch(_type)
		{
		case "combos":
			sprite = "Info_Combo";			
			break;
		case "hits":
			sprite = "Info_Coups";
			break;
		case "time":
			sprite = "Info_Timer";
			break;
		}
		m_bonusSprite.spriteName = sprite;
		m_bonusSprite.MakePixelPerfect();
		DebugExt.Log("ShowHOBonus " + _type + " to " + (m_obj as PropsData).name + " is active ? " + m_bonusSprite.gameObject.activeInHierarchy);
		m_bonusSprite.gameObject.SetActive(true);
	}

	public void HideHOBonus()
	{
		m_bonusSprite.gameObject.SetActive(false);
	}

	public void ShowBomb(int hitLeft)
	{

		DebugExt.Log("show bomb hit left = " + hitLeft + " on " + m_label.text);
		if (m_bombeSprite != null)
		{
			m_bombeSprite.enabled = true;
			m_bombeLabel.text = hitLeft.ToString();
			// FX
			ShowFXBombSparkling(true);
			ShowFXBombAlmostExplose(false);
		}
	}
	
	public void HideBomb()
	{
		if (m_bombeSprite != null)
		{
			// FX
			ShowFXBombSparkling(false);
			ShowFXBombAlmostExplose(false);
			m_bombeSprite.enabled = false;
			m_bombeLabel.text = string.Empty;
		}
	}

	public void ShowFXBombExplosion(bool _show)
	{
		if(m_animExplosion != null)
		{
			m_animExplosion.gameObject.SetActive(_show);
		}
	}

	public void ShowFXBombAlmostExplose(bool _show)
	{
		if(m_animAlmostExplose != null)
		{
			if(_show)
			{
				// Skips reactivation when the effect already shows in the hierarchy.
				if(!m_animAlmostExplose.gameObject.activeInHierarchy)
				{
					m_animAlmostExplose.gameObject.SetActive(_show);
				}
			}
			else
			{
				m_animAlmostExplose.gameObject.SetActive(_show);
			}
		}
	}

	public void ShowFXBombSparkling(bool _show)
	{
		if(m_animSparkling != null)
		{
			m_animSparkling.gameObject.SetActive(_show);
		}
	}

	public void ShowFXLightning()
	{
		m_animLightning.gameObject.SetActive(true);
		m_animLightning.Reset();
		m_label.enabled = false;
		m_fxIsOn = true;
	}

	void Update(){
		if(m_fxIsOn)
		{
			if(!m_animLightning.isPlaying)
			{
				m_animLightning.gameObject.SetActive(false);
				// The label comes back only if the gellule is still shown, so a slot hidden during
				// the effect stays hidden.
				if(m_gelluleSprite.enabled)
				{
					m_label.enabled = true;
				}
				m_fxIsOn = false;
			}
		}
	}

	internal void SetSortilegeSpacing()
	{
		if(m_label != null)
		{
			m_label.spacingX = 3;
		}
	}
}
