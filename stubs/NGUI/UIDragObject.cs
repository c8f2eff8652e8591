// Stand-in for NGUI's UIDragObject (outside code, not available here): marks an object as draggable; there is no
// dragging here, so the component only carries its enabled flag.
using UnityEngine;

public class UIDragObject : MonoBehaviour {
}
