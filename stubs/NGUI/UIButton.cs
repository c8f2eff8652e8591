// Stand-in for NGUI's UIButton (outside code, not available here): a tap runs the callbacks of its onClick list, the
// script methods the editor wired to the button.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour {
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick() {
		EventDelegate.Execute(onClick);
	}
}
