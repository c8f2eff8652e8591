using UnityEngine;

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
