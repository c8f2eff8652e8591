// Stand-in for NGUI's UIPanel (outside code, not available here): a panel that parents widgets and keeps its alpha.
using UnityEngine;

public class UIPanel : UIRect {
	[SerializeField] float mAlpha = 1f;

	public override float alpha { get { return mAlpha; } set { mAlpha = value; } }
}
