/*
 * Sets up and runs a spot-the-difference level. The level background is shown a second time,
 * optionally mirrored, and a second set of props is built under its own parent. Each prop
 * therefore has a main copy kept by SceneManager and a twin kept here by id. For each object to
 * find, one copy has its sprite hidden, and PropsClicked deactivates both copies, plays their
 * effects and refreshes the counter text. CreateScene builds both prop sets before activating or
 * hiding objects, since those steps look up both copies by id.
 */
using UnityEngine;
using System.Collections.Generic;

public class DiffGameplay : Gameplay
{
	public const string POSITION_BG_VERTICAL 	= "vertical";
	public const string POSITION_BG_HORIZONTAL 	= "horizontal";

	public const string HO_DIFF_UP_SIDE = "up";
	public const string HO_DIFF_DOWN_SIDE = "down";
	public const string HO_DIFF_LEFT_SIDE = "left";
	public const string HO_DIFF_RIGHT_SIDE = "right";
	public const string HO_DIFF_BOTH_SIDE = "both";

	/// <summary>
	/// Diff twins keyed by prop id, filled by ShowObjectsInSceneDiff and emptied by ReInit.
	/// </summary>
	private Dictionary<string, FindObject> m_objectsDiff;

	void Awake()
	{
		m_gameplayBase = GetComponent<GameplayBase>();
		m_objectsDiff = new Dictionary<string, FindObject>();
	}

	public void ShowBGDiff()
	{
		Singleton<SceneManager>.Instance.bgDiff.mainTexture = m_gc.LevelLoader.BG;
		Singleton<SceneManager>.Instance.bgDiff.enabled = true; 

		UITexture bgDiff = Singleton<SceneManager>.Instance.bgDiff;
		// A vertical layout without mirror leaves the flip, position, size and UV of bgDiff as
		// they are. Mirrored, it shows half the texture width (UV x 0 to 0.5, y 0.25 to 1),
		// flipped horizontally at width 1024.
		if ( m_levelDesc.diffPositionBg == POSITION_BG_VERTICAL)
		{
			if (m_levelDesc.diffMirror)
			{
				bgDiff.flip = UIBasicSprite.Flip.Horizontally; 
				bgDiff.transform.localPosition = new Vector3(512, 768, 0);
				float x = 0;
				float y = 0.25f;
				float xx = 0.5f;
				float yy = 0.75f;
				bgDiff.uvRect = new Rect(x, y, xx, yy );
				bgDiff.width = 1024;
			}
		}
		else
		{
			// A horizontal mirrored layout shows the upper part of the texture (UV y 0.625 to 1),
			// flipped vertically at height 768. Without mirror, the copy is only moved 768 down.
			if (m_levelDesc.diffMirror)
			{
				bgDiff.transform.localPosition = new Vector3(0, 0, 0);
				bgDiff.flip = UIBasicSprite.Flip.Vertically; 
				bgDiff.height = 768;
				float x = 0;
				float y = 0.625f;
				float xx = 1;
				float yy = 0.375f;
				bgDiff.uvRect = new Rect(x, y, xx, yy );
			}
			else {
				bgDiff.transform.localPosition = new Vector3(0, -768, 0);
			}
		}
	}
	
	public override void ReInit()
	{
		base.ReInit();
		
		// Twins go back to the pool under the hidden_object key before the dictionary is cleared,
		// so the next ShowObjectsInSceneDiff can add the same ids without a duplicate-key
		// exception.
		if(Singleton<ObjectPool>.Instance != null)
		{
			foreach( KeyValuePair<string, FindObject> kvp in m_objectsDiff )
			{
				Singleton<ObjectPool>.Instance.Pool(kvp.Value.gameObject, "hidden_object");
			}
		}
		m_objectsDiff.Clear();

		UpdateFindObject(0);
	}

	public override void CreateScene()
	{
		Singleton<SceneManager>.Instance.InitGraphs();
        ReInit();
        Singleton<SceneManager>.Instance.ReInit();
        m_gameplayBase.ComputeApparitionProps();
        m_gameplayBase.CreateRandomListOfObjects();
		m_gameplayBase.CreateListObjectsToFind(m_levelDesc.objectToFound);
		ShowBGDiff();
        Singleton<SceneManager>.Instance.ShowObjectsInScene();
		ShowObjectsInSceneDiff();
		ActivateObjectsToFind();
		HideObjectsForDiff( m_gameplayBase.ListObjectToFind );

		UpdateFindObject(0);
		
		if(!GameplayBase.IsBlitz( m_gc.levelDesc.gameplay ))
		{
			m_gc.guiHaut.textObjectsFound.Hide();
		} 
	}
	
	public void ShowObjectsInSceneDiff()
	{
		foreach( PropsData propsData in m_propsData )
		{
			// Props with a negative apparition get no twin, so GetObjectDiffById for such an id
			// throws KeyNotFoundException.
			if( propsData.apparition < 0 ) continue;
			
			GameObject go = Object.Instantiate(Singleton<SceneManager>.Instance.propsPrefab);

			FindObject FindObject = go.GetComponent<FindObject>();
			FindObject.item = propsData;
			go.transform.parent = Singleton<SceneManager>.Instance.propsParentDiff;
			go.name = FindObject.item.id;

			FindObject.ReInit();

			go.transform.localScale = Vector3.one;			
			// Add throws ArgumentException if two props share an id.
			m_objectsDiff.Add( FindObject.item.id, FindObject );
		}

		if ( m_levelDesc.diffPositionBg == POSITION_BG_VERTICAL)
		{
			if (m_levelDesc.diffMirror)
			{
				// Flipping the parent on x and shifting it by half the diff background width
				// mirrors the props to match the horizontally flipped background.
				Singleton<SceneManager>.Instance.propsParentDiff.localScale = new Vector3(-1, 1, 1);
				Singleton<SceneManager>.Instance.propsParentDiff.localPosition = new Vector3(Singleton<SceneManager>.Instance.bgDiff.width / 2, 0, 0);
			}
		}
		else
		{
			if (m_levelDesc.diffMirror)
			{
				// Correspond to the 2048 mirror basis
				Singleton<SceneManager>.Instance.propsParentDiff.localScale = new Vector3(1, -1, 1);
				Singleton<SceneManager>.Instance.propsParentDiff.localPosition = new Vector3(-1024, -768, 0);
			}
		}
	}
	
	public FindObject GetObjectDiffById( string id )
	{
		// The indexer throws KeyNotFoundException for an unknown id rather than returning null.
		return m_objectsDiff[id];
	}
	
	public void ActivateObjectsToFind()
	{
		foreach	( PropsData p in m_gameplayBase.ListObjectToFind )
		{
			ActivateObjectDiff(p);
		}
	}

	public override void PropsClicked( object o, bool showFX = true)
	{
		if(m_gameplayBase.IsEndGame) return;
		PropsData p = o as PropsData;

		// ObjectDiffFound runs before the end check, so both copies and the counter are updated
		// even on the last find.
		bool found = m_gameplayBase.ObjectFound(p);
		ObjectDiffFound(p, showFX);
		
		if(found)
		{
			EndGame("");
		}
	}

	public void ActivateObjectDiff( PropsData propsData )
	{
		FindObject findObject = Singleton<SceneManager>.Instance.GetObjectById( propsData.id );
		findObject.ActivateCollider();
		findObject = GetObjectDiffById( propsData.id );
		findObject.ActivateCollider();
	}
    
	public void ObjectDiffFound( PropsData p, bool showFX = true)
	{
		FindObject findObject = Singleton<SceneManager>.Instance.GetObjectById( p.id );
		findObject.DeactivateCollider();
		if(showFX)
		{
			findObject.AnimateFadeOut();
			
			// Example: found_score 100 with currentCombo 3 shows 300, and the N0 format adds group
			// separators to larger values.
			int gain = m_gc.scoreData.found_score * m_gc.Score.currentCombo;
			string text = string.Format("{0:N0}", gain);
			Singleton<FXManager>.Instance.AddFXClickObject( findObject, text );
		}
		else
		{
			findObject.gameObject.SetActive(false);
		}

		
		findObject = GetObjectDiffById( p.id );
        findObject.DeactivateCollider();
		if(showFX)
		{
			findObject.AnimateFadeOut();
            float xx = 0;
            float yy = 0;
            // With mirror, the twin's point is reflected: vertical gives x = 2048 − x (300 becomes
            // 1748), and horizontal gives y = 1536 − y. Without mirror, a fixed 1024 on x or 768
            // on y is passed instead. These values go to AddFXClickObject along with the twin.
            if (m_levelDesc.diffMirror)
            {
                if (m_levelDesc.diffPositionBg == POSITION_BG_VERTICAL)
                {
                    xx = 1024 + (1024 - findObject.transform.localPosition.x);
                    yy = findObject.transform.localPosition.y;
                }
                else
                {
                    xx = findObject.transform.localPosition.x;
                    yy = 768 + (768 - findObject.transform.localPosition.y);
                }
                Singleton<FXManager>.Instance.AddFXClickObject(findObject, "", xx, yy, true);
            }
            else
            {
                xx = m_levelDesc.diffPositionBg == POSITION_BG_VERTICAL ? 1024 : 0;
                yy = m_levelDesc.diffPositionBg == POSITION_BG_VERTICAL ? 0 : 768;
                Singleton<FXManager>.Instance.AddFXClickObject(findObject, "", xx, yy);
            }
		}
		else
		{
			findObject.gameObject.SetActive(false);
		}
		
		UpdateFindObject(-1);
	}

	/// <summary>
	/// Any value other than -1 overrides the found count, as ReInit and CreateScene do with 0. With
	/// -1 the count is read from nbObjectsFound.
	/// </summary>
	private void UpdateFindObject(int _forced = -1)
	{
		string text = "";
		int nb = m_gc.Score.nbObjectsFound;
		if(_forced != -1)
		{
			nb = _forced;
		}

        if (GameplayBase.IsBlitz(m_gc.levelDesc.gameplay ))
		{
			text = TextUtil.GetLocalization("HO_GAME_FEEDBACK_OBJECT_BLITZ_DIFF", new[,] {{"[NUMBER_OBJECT]", nb.ToString()}});

		}else{
			text = TextUtil.GetLocalization("HO_GAME_FEEDBACK_OBJECT_DIFF", new[,] {{"[NUMBER_OBJECT]", nb.ToString()}, {"[NUMBER_OBJECT_TOTAL]", m_levelDesc.objectToFound.ToString()}});
		}
		m_gc.guiHaut.gelluleManager.SetTextGelluleCentrale(text);
	}

	internal void HideObjectsForDiff(List<PropsData> list)
	{
		int xShift = 0;
		int yShift = 1;
		if (m_levelDesc.diffSide == HO_DIFF_LEFT_SIDE || m_levelDesc.diffSide == HO_DIFF_UP_SIDE)
		{
			xShift = -1;
			yShift = 0;
		}
		else if (m_levelDesc.diffSide == HO_DIFF_RIGHT_SIDE || m_levelDesc.diffSide == HO_DIFF_DOWN_SIDE)
		{
			xShift = 1;
			yShift = 0;
		}
		int tmpRandom = 0, sideObjectVisible;
		FindObject findObject;
		foreach	(PropsData p in list)
		{
			// Range(0, 100) yields 0 to 99, and integer division by 50 turns that into 0 or 1 with
			// equal odds.
			tmpRandom = Random.Range(0, 100);
			tmpRandom /= 50;
			// sideObjectVisible is -1 for left/up, 1 for right/down, and a random ±1 for any other
			// side, including both. A positive value hides the main copy's sprite; otherwise the
			// twin's sprite is hidden.
			sideObjectVisible = (1 - 2 * tmpRandom) * yShift + xShift;
			if (sideObjectVisible > 0)
			{
				findObject = Singleton<SceneManager>.Instance.GetObjectById(p.id);
			}
			else
			{
				findObject = GetObjectDiffById(p.id);
			}
			if (findObject != null)
			{
				findObject.sprite.enabled = false;
			}
            else
            {
                DebugExt.LogError("Props not found");
            }
        }
    }
}
