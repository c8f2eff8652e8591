// Stand-in for NGUI's UILabel (outside code, not available here): keeps the label's text and letter spacing.
using UnityEngine;

public class UILabel : UIWidget {
	[SerializeField] string mText = "";
	[SerializeField] int mSpacingX;

	public string text { get { return mText; } set { mText = value ?? ""; } }

	public int spacingX { get { return mSpacingX; } set { mSpacingX = value; } }
}
