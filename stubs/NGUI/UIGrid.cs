// Stand-in for NGUI's UIGrid (outside code, not available here): lays its active children out in rows of maxPerLine
// cells (0: one row), left to right and downwards, in child order; then recentres a UICenterOnChild on the grid.
using UnityEngine;

public class UIGrid : MonoBehaviour {
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine;

	public void Reposition() {
		int x = 0;
		int y = 0;
		for (int i = 0; i < transform.childCount; i++) {
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf) continue;
			child.localPosition = new Vector3(cellWidth * x, cellHeight * -y, child.localPosition.z);
			if (++x >= maxPerLine && maxPerLine > 0) {
				x = 0;
				y++;
			}
		}
		UICenterOnChild center = GetComponent<UICenterOnChild>();
		if (center != null && center.enabled) center.Recenter();
	}
}
