using UnityEngine;

// Shows one reward: its picture and its quantity.
public class RewardView : MonoBehaviour {
	public UISprite sprite;
	public UILabel qtyLabel;

	// A null atlas keeps the sprite's own atlas.
	public void Init(int qty, string spriteName, UIAtlas atlas) {
		if (atlas != null) {
			sprite.atlas = atlas;
		}
		sprite.spriteName = spriteName;
		sprite.MakePixelPerfect();
		qtyLabel.text = "x" + qty;
	}
}
