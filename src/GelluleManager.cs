/*
 * Manages the gellules that show the objects still to find. InitValues uses the level's gameplay
 * to pick which slots are used (the central one, the picture row, the HO row, or none for puzzle)
 * and hides the others. AddObjectsToFind loads the object list and empties the slots.
 * ActivateObjects and ActivateNextObject then hand out objects in order into free slots, while the
 * removal, explosion and bonus methods find a slot by the object it holds. m_currentIndex counts
 * the objects handed out, and once it reaches the list size, emptied slots are hidden instead of
 * refilled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GelluleManager : MonoBehaviour {

	public List<Gellule> m_gellulesHO;
	public List<Gellule> m_gellulesPicture;
	public Gellule m_gelluleCentrale;

	// List du type de gameplay a afficher dans les gellules.
	List<Gellule> m_gellules;

	/// <summary>
	/// Index of the next object in m_listObjects to place in a slot.
	/// </summary>
	int m_currentIndex;
	IList m_listObjects;

	GameController m_gc;
	bool m_isSortilege;
	List<PicturePiece> m_pictures;

	protected GelluleManager() {}

	public void InitValues()
	{
		m_gc = GameController.Instance;
		m_isSortilege = GameplayBase.IsSortilege(m_gc.levelDesc.gameplay);

		switch(GameplayBase.BasicGameplay(m_gc.levelDesc.gameplay))
		{
			case "vrac":
			case "mutli":
				HideGelluleHO();
				HideGellulePicture();
				m_gellules = new List<Gellule>(new Gellule[]{m_gelluleCentrale});
				break;

			case "diff":
				HideGelluleHO();
				HideGellulePicture();
				m_gellules = new List<Gellule>(new Gellule[]{m_gelluleCentrale});
				break;

			case "puzzle":
				HideGelluleHO();
				HideGellulePicture();
				// Null here makes every method that checks m_gellules do nothing.
				m_gellules = null;
				break;

			case "picture":
				HideGelluleHO();
				HideGelluleCentrale();
				m_gellules = m_gellulesPicture;
				break;

			default:
				HideGelluleCentrale();
				HideGellulePicture();
				m_gellules = m_gellulesHO;
				break;
		}
	}

	void HideGelluleHO()
	{
		if(m_gellulesHO == null || m_gellulesHO.Count == 0)
			return;

		foreach(var g in m_gellulesHO)
		{
			g.Hide();
		}
	}

	void HideGellulePicture()
	{
		if(m_gellulesPicture == null || m_gellulesPicture.Count == 0)
			return;

		foreach(var g in m_gellulesPicture)
		{
			g.Hide();
		}
	}

	void HideGelluleCentrale()
	{
		if(m_gelluleCentrale == null)
			return;

		m_gelluleCentrale.Hide();
	}
	
	public void AddObjectsToFind( IList _listObjects)
	{
		m_listObjects = _listObjects;
		m_currentIndex = 0;		

		foreach (Gellule g in m_gellules) 
		{
			g.ClearGellule(false);
		}
	}
	
	
	Gellule GetEmptyGellule()
	{
		if(m_gellules == null)
			return null;

		foreach (Gellule g in m_gellules) 
		{
			if(g.Object == null)
			{
				return g;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Fills each slot once. With 3 slots and 2 objects, two objects are placed and activated in
	/// the scene, and m_gellules[2] is hidden.
	/// </summary>
	public void ActivateObjects()
	{
		if(m_gellules == null)
			return;

		// Affiche le % d'objets en fonction de la taille de m_gellules.
		for(int i = 0; i < m_gellules.Count; i++)
		{
			Gellule gellule = ActivateNextObject();
			if (gellule == null)
			{
				m_gellules[i].Hide();
			}
			else
			{
				SceneManager.Instance.ActivateObject(gellule.Object, true);
			}
		}
	}
	
	public void RemoveObjectFromGellule(object o)
	{
		if(m_gellules == null)
			return;

		// True once every object has been handed out, so the freed slot is hidden rather than kept
		// for a refill.
		bool _isEmpty = (m_currentIndex >= m_listObjects.Count) ? true : false;
		
		// Recherche la Gellule qui doit etre movee.
		for(int i = 0; i < m_gellules.Count; i++)
		{
			if (m_gellules[i].Object == o)
			{
				// Every slot holding o is cleared, not only the first.
				m_gellules[i].ClearGellule(_isEmpty);
				
			}
		}
	}

	public void Explode(object o)
	{
		if(m_gellules == null)
			return;
		
		Gellule g = null;
		bool _isEmpty = (m_currentIndex >= m_listObjects.Count) ? true : false;

		// Recherche la Gellule qui a remporté la bataille
		for(int i = 0; i < m_gellules.Count; i++)
		{
			if (m_gellules[i].Object == o)
			{
				g = m_gellules[i];	
				break;
			}
		}

		if (g != null)
		{
			g.ClearGellule(_isEmpty);
			g.ShowFXBombExplosion(true);
		}
	}
	
	public Gellule ActivateNextObject()
	{
		// test game finish
		if(m_currentIndex >= m_listObjects.Count)
		{
			return null;
		}

		// get object
		object o = m_listObjects[m_currentIndex];
		// The index advances before a free slot is sought, so when none is free this object is
		// passed over and null is returned.
		m_currentIndex++;
		
		// find empty gellule
		Gellule g = GetEmptyGellule();
		
		if(g != null)
		{
			if (m_isSortilege)
			{
				LevelDesc curlevel = m_gc.levelDesc;
				string text = Localization.Get((o as PropsData).textId);
				string s = HOSortilege.obfuscateText(text, curlevel);
				g.SetObject(o, s);
				g.SetSortilegeSpacing();
			}
			else
			{
				g.SetObject(o, string.Empty, m_gc.levelDesc.flipX, m_gc.levelDesc.flipY);
			}
		}
		else
		{
			return null;
		}
		
		return g;
	}

	// apply combo on gellule if possible
	public Gellule ApplyComboBonusOnGellule(int _type)
	{
		// find empty gellule
		Gellule g = GetGelluleForBonus();
		
		if(g != null)
		{
			g.ShowComboGellule(_type);
		}
		
		return g;
	}
	// apply combo on gellule if possible
	public PropsData ApplyHOBonusOnGellule(string _type)
	{
		// find empty gellule
		Gellule g = GetGelluleForBonus();
		
		if(g != null)
		{
			g.ShowHOBonus(_type);

			// Null when the chosen slot holds a picture piece instead of a prop.
			return g.Object as PropsData;
		}
		
		return null;
	}
	
	public void HideHOBonusOnGellule(PropsData p)
	{
		if(m_gellules == null)
			return;

		foreach (Gellule g in m_gellules) 
		{
			if(g.Object == p)
			{
				g.HideHOBonus();
			}
		}
	}
	
	/// <summary>
	/// Picks uniformly at random among occupied slots, and returns null when none holds an object.
	/// </summary>
	public Gellule GetGelluleForBonus()
	{
		if(m_gellules == null)
			return null;

		Gellule result = null;
		List<Gellule> liste = new List<Gellule>();
		foreach (Gellule g in m_gellules) 
		{
			if(g.Object != null)
			{
				liste.Add(g);
			}
		}
		
		if(liste.Count != 0)
		{
			int rand = UnityEngine.Random.Range(0, liste.Count);
			result = liste[rand];
			liste = null;
		}
		
		return result;
	}
	
	public void ResetComboBonus(PropsData p)
	{
		if(m_gellules == null)
			return;

		if (p == null)
		{
			DebugExt.LogError("props null cannot remove gellule");
			return;
		}

		foreach (Gellule g in m_gellules) 
		{
			if(g.Object == p)
			{
				g.ShowComboGellule(0);
				// Stops at the first slot holding p.
				return;
			}
		}
	}

	internal object GetRandomObject()
	{
		List<Gellule> _gellules = m_gellules;

		// Picture levels read the picture slots directly.
		if(GameplayBase.IsPicture(m_gc.levelDesc.gameplay))
		{
			_gellules = m_gellulesPicture;
		}

		List<object> _objects = new List<object>();
		
		foreach (Gellule g in _gellules) 
		{
			if(g.Object != null)
			{
				_objects.Add(g.Object);
			}
		}

		if(_objects.Count > 0)
		{
			int rand = UnityEngine.Random.Range(0, _objects.Count);
			return _objects[rand];
		}
		else
		{
			return null;
		}
	}

	internal void SetMainGelluleTxt(string text)
	{
		m_gelluleCentrale.SetText(text);
	}

	internal void ShowFXLightning(PropsData p)
	{
		foreach (Gellule g in m_gellules) 
		{
			if(g.Object != null && g.Object == p)
			{
				g.ShowFXLightning();
			}
		}
	}

	internal void SetTextGelluleCentrale(string st)
	{
		m_gelluleCentrale.SetText(st);
	}

	internal GameObject Highlight(string _name, GameObject prefabFX)
	{
		foreach(Gellule g in m_gellules)
		{
			// The name match ignores case. The prefab is added under the first matching slot and
			// the new instance is returned.
			if(g.Object != null && g.Object is PropsData && (g.Object as PropsData).name.ToLower() == _name.ToLower())
			{
				DebugExt.Log("add fx on gellule " + _name);

				return NGUITools.AddChild(g.gameObject, prefabFX);
			}
		}

		return null;
	}
	
	/// <summary>
	/// Only HO levels clear bonus icons, and only on the HO slots.
	/// </summary>
	internal void ReInit()
	{
		// On rebranche un autre jeu, on efface les fx des gellules
		if (GameplayBase.IsHO(m_gc.levelDesc.gameplay))
		{
			foreach(var g in m_gellulesHO)
			{
				g.HideHOBonus();
			}
		}
	}
	
}
