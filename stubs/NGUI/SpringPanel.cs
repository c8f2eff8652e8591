// Stand-in for NGUI's SpringPanel (outside code, not available here): only its OnFinished delegate type is used,
// by UICenterOnChild.onFinished.
using UnityEngine;

public class SpringPanel : MonoBehaviour {
	public delegate void OnFinished();
}
