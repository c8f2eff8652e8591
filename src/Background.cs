using UnityEngine;

// The level picture (the UITexture on this object, centred on it) and its pinch zoom. This object is the zoomed one:
// it holds the picture and the props, and its scale is zoomValue. Its parents offsetBG (the picture's offset the
// scene sets) and offsetOrigin (moved by the zoom) are not scaled, so a picture point p (0..2048, 0..-1536) is drawn
// at offsetOrigin + offsetBG + zoomValue * (p - picture centre), as BGCollider.GetPositionTouch2 reads it back.
// The zoom goes from 1 to the configuration's zoomMax, by zoomFactor per pixel of pinch; the picture point under
// the fingers stays under them, and the picture always covers the screen.
public class Background : MonoBehaviour {

	public const float SCENE_WIDTH = 2048;
	public const float SCENE_HEIGHT = 1536;

	public bool EnableZoom;
	public float zoomValue = 1;
	public Transform offsetOrigin;
	public Transform offsetBG;

	public void ResetZoom() {
		zoomValue = 1;
		transform.localScale = Vector3.one;
		offsetOrigin.localPosition = Vector3.zero;
	}

	// fullScene: the picture fills the whole scene; otherwise (diff levels, two pictures side by side) the
	// texture keeps the size and part the scene gives it.
	public void SetBG(Texture tex, bool fullScene) {
		UITexture texture = GetComponent<UITexture>();
		texture.mainTexture = tex;
		texture.enabled = true;
		if (fullScene) {
			texture.uvRect = new Rect(0, 0, 1, 1);
			texture.width = (int)SCENE_WIDTH;
			texture.height = (int)SCENE_HEIGHT;
		}
		ResetZoom();
	}

	// delta: the change of the distance between the fingers, in pixels; position: the pinch centre on the screen.
	public void SetZoom(float delta, Vector2 position) {
		if (!EnableZoom) {
			return;
		}
		PlayerConfigurationData config = Singleton<PlayerDataController>.Instance.playerConfiguration;
		float zoom = Mathf.Clamp(zoomValue + delta * config.zoomFactor, 1, config.zoomMax);

		// the screen in scene units (1536 high), from its centre
		float unit = SCENE_HEIGHT / Screen.height;
		float px = (position.x - Screen.width / 2f) * unit;
		float py = (position.y - Screen.height / 2f) * unit;

		Vector3 origin = offsetOrigin.localPosition;
		Vector3 offset = offsetBG.localPosition;
		float ratio = zoom / zoomValue;
		float x = px - offset.x - ratio * (px - origin.x - offset.x);
		float y = py - offset.y - ratio * (py - origin.y - offset.y);

		// how far the zoomed picture may move before one of its edges comes inside the screen
		float limitX = SCENE_WIDTH / 2 * zoom - Screen.width * unit / 2;
		float limitY = SCENE_HEIGHT / 2 * (zoom - 1);
		if (limitX < 0) {
			limitX = 0;
		}
		x = Mathf.Clamp(x, -limitX - offset.x, limitX - offset.x);
		y = Mathf.Clamp(y, -limitY - offset.y, limitY - offset.y);

		zoomValue = zoom;
		transform.localScale = new Vector3(zoom, zoom, 1);
		offsetOrigin.localPosition = new Vector3(x, y, origin.z);
	}
}
