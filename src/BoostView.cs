using UnityEngine;

// Shows one booster: its picture, how many the player has, the buy button and the mark of a booster in use.
public class BoostView : MonoBehaviour {
	public string boosterId;
	public UISprite sprite;
	public UILabel qtyLabel;
	public GameObject buyBtn;
	public GameObject checkMark;

	public void Check(bool b) {
		checkMark.SetActive(b);
	}

	public void SetBuyBtn(bool b) {
		buyBtn.SetActive(b);
	}

	public void SetQty(int qty) {
		qtyLabel.text = qty.ToString();
	}

	public void SetSprite(string spriteName) {
		sprite.spriteName = spriteName;
		sprite.MakePixelPerfect();
	}
}
