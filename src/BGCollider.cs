/*
 * Handles clicks on the empty background. While messages are enabled, each click plays a bad-click
 * effect, may show a missed-combo message and broadcasts BG_HIT, and quick bursts of clicks open
 * the chill message. When messages are disabled, a shield effect plays instead. InitValues
 * re-enables messages and subscribes to UPDATE_COMBO, whose handler clears the burst counters. The
 * static helpers map a screen touch into background coordinates.
 */
using UnityEngine;

public class BGCollider : MonoBehaviour {

	/// <summary>
	/// Window in seconds: a bad click counts toward the chill message only if it comes less than
	/// this long after the previous one.
	/// </summary>
	public static float TIME_BETWEEN_CLICK = 3;
	public static int NB_CLICK_BREAK_COMBO = 1;
	public static int NB_CLICK_CHILL_MSG = 3;

	public ChillMessage chillMessage;

	private GameController m_gc;
	private float m_lastTimeHit = 0;
	private bool m_enableMessage = true;
	private int m_countChillMsg = 0;
	private int m_countComboBreaker = 0;

	public bool EnableMessage
	{
		get{ return m_enableMessage;}
		set{m_enableMessage = value;}
	}

	public void InitValues()
	{
        m_gc = Singleton<GameController>.Instance;
		m_enableMessage = true;

		// Removing before adding lets InitValues run again without a second registration of the
		// same handler, as long as the listener matches handlers by target and method the way
		// Delegate.Remove does.
		Singleton<GlobalEventListener>.Instance.RemoveEventListener<int>(Constants.UPDATE_COMBO, new Callback<int>(ResetBreakCombo));
		Singleton<GlobalEventListener>.Instance.AddEventListener<int>(Constants.UPDATE_COMBO, new Callback<int>(ResetBreakCombo));
	}

    void OnDestroy()
    {
		if( Singleton<GlobalEventListener>.Instance != null )
		{
			Singleton<GlobalEventListener>.Instance.RemoveEventListener<int>(Constants.UPDATE_COMBO, new Callback<int>(ResetBreakCombo));
		}
    }

    void OnClick()
	{
		if (Singleton<PlayerDataController>.Instance.SHOW_MODE || ChillMessage.DISABLE_CHILL_MSG) return;
		if (Singleton<TutorialManager>.Instance.IsInTuto) return;
		if (Singleton<GameController>.Instance.GameplayBase.IsEndGame) return;

		Vector2 touchPos = UICamera.currentTouch.pos;
		Vector2 pCursor = GetPositionTouch2( touchPos );
		if( m_enableMessage == false )
		{
			Singleton<FXManager>.Instance.ShowFXByName("feedback_shield", pCursor.x, pCursor.y, true);
			return;
		}
		// ANIMATION BAD CLICK
		Singleton<FXManager>.Instance.ShowFXByName("feedback_bad_click", pCursor.x, pCursor.y, true);
		BreakCombo(pCursor);
		// COUNT BAD CLICK CLOSE IN TIME
		
		float time = Time.time;
		// Trace with window 3: clicks at t=10, 11, 12, 13 give counts 0 (the gap from 0 is too
		// large), then 1, 2, 3. The fourth click shows the message and resets both fields, so the
		// next burst starts fresh.
		if (time - m_lastTimeHit < TIME_BETWEEN_CLICK)
		{
			m_countChillMsg++;
			m_lastTimeHit = time;

			if (m_countChillMsg >= NB_CLICK_CHILL_MSG)
			{
				chillMessage.Show();
				m_lastTimeHit = 0;
				m_countChillMsg = 0;
            }
        }
        else
        {
            m_lastTimeHit = time;
            m_countChillMsg = 0;
        }
    }

    /// <summary>
    /// The combo value is ignored, so any combo change just restarts bad-click counting.
    /// </summary>
    public void ResetBreakCombo( int combo )
	{
		m_countComboBreaker = 0;
        m_countChillMsg = 0;
        m_lastTimeHit = 0;
    }

	private void BreakCombo(Vector2 pos)
	{
		// The miss message appears only when there is a live combo to lose, 10 units above the
		// click, and BG_HIT is broadcast either way.
		if (Singleton<GameController>.Instance.Score.currentCombo > 0 && !Singleton<GameController>.Instance.Score.IsComboTimeOut())
		{
			Singleton<FXManager>.Instance.AddFXMissClickMessage(new Vector3(pos.x, pos.y + 10));
		}

		Singleton<GlobalEventListener>.Instance.BroadcastEvent<int>(Constants.BG_HIT, 0);
	}

    /// <summary>
    /// Assumes zoom 1 and no offsets. The scale is 1536 over the screen height, x is centred on
    /// 1024, and y runs from -1536 at the screen bottom to 0 at the top.
    /// </summary>
    public static Vector2 GetPositionTouch(Vector2 touchPos)
    {
        float x = Screen.width;
        float y = Screen.height;

        float simulatedHauteurPlanActuel = 1536;
        float simulatedLargeurPlanActuel = simulatedHauteurPlanActuel * x / y;

        float echellePhysiqueLargeur = simulatedLargeurPlanActuel / x;
        float echellePhysiqueHauteur = simulatedHauteurPlanActuel / y;

        float cursorX = (touchPos.x - (x / 2)) * echellePhysiqueLargeur + 1024f;
        float cursorY = -simulatedHauteurPlanActuel + touchPos.y * echellePhysiqueHauteur;

        return new Vector2(cursorX, cursorY);
    }

	///
	/// Converts a screen touch position into the 2048x1536 background space,
	/// taking the background zoom and its origin and background offsets into account.
	///
	public static Vector2 GetPositionTouch2(Vector2 touchPos)
	{
		Background bg = Singleton<SceneManager>.Instance.bg;
		float zoom = bg.zoomValue;
		float localOX = -bg.offsetOrigin.localPosition.x ;
		float localOY = -bg.offsetOrigin.localPosition.y;

		float localBX =  -bg.offsetBG.localPosition.x;
		float localBY =  -bg.offsetBG.localPosition.y;

		float x = Screen.width;
		float y = Screen.height;

		float simulatedHauteurPlanActuel = 1536;
		float simulatedLargeurPlanActuel = simulatedHauteurPlanActuel * x / y;

		float simulatedLargeurTotal = 2048;
		float simulatedHauteurTotal = 1536;

		// Both scales reduce to 1536 / (screen height × zoom), so the aspect ratio is kept.
		// Example: on a 2048×1536 screen at zoom 1 with no offsets, a touch at (1024, 768) gives
		// (1024, -768) and one at (0, 0) gives (0, -1536). At zoom 2 the centre stays put, while
		// distances from it halve, as do the offsets.
		float echellePhysiqueLargeur = simulatedLargeurPlanActuel / ( x * zoom ) ;
		float echellePhysiqueHauteur = simulatedHauteurPlanActuel / ( y * zoom );

		float cursorX = ( touchPos.x - x / 2 ) * echellePhysiqueLargeur + simulatedLargeurTotal / 2f + ( localOX / zoom ) + ( localBX / zoom );
		float cursorY = ( touchPos.y - y / 2 ) * echellePhysiqueHauteur - simulatedHauteurTotal / 2f + ( localOY / zoom ) + ( localBY / zoom) ;

		Vector2 pCursor = new Vector2( cursorX, cursorY );

		return pCursor;
	}

	public void DeactivateCollider()
	{
		m_enableMessage = false;
	}
}
