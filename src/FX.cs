using UnityEngine;

// A short-lived effect that FXManager takes from the pool, starts with Init and ticks with UpdateFX
// until it is over, then pools again and calls Callback.
public class FX : MonoBehaviour{
	public delegate void FXCallback();

	// How long the effect lasts, in milliseconds; timer counts it down.
	public int duration = 1000;
	public FXCallback Callback;
	public int timer;

	// Starts the effect again: its timer and its tweens from the beginning.
	internal virtual void Init(){
		timer = duration;
		foreach(UITweener tween in GetComponentsInChildren<UITweener>(true)){
			tween.ResetToBeginning();
			tween.PlayForward();
		}
	}

	// True once the effect is over.
	public virtual bool UpdateFX(){
		timer -= Mathf.RoundToInt(Time.deltaTime * 1000f);
		return timer <= 0;
	}
}

public class FXWidget : FX{
	public UIWidget widget;
	
	internal override void Init(){
		base.Init();
		// After being reparented from the pool, NGUI widgets must re-find their panel or they stay
		// invisible.
		widget.ParentHasChanged();
	}
}

public class FXWidgets : FX{
	public System.Collections.Generic.List<UIWidget> widgets;
	
	internal override void Init(){
		base.Init();
		foreach(UIWidget uiw in widgets){
			if (uiw != null)
				uiw.ParentHasChanged();
		}
		// Marks the transform changed so dependent NGUI widgets refresh their positions.
		base.transform.hasChanged = true;
	}
}
