/*
 * Shows one of six localized loading quotes at random: Random.Range(1,7) gives 1 to 6, so keys
 * LOADING_CITATION_01 to LOADING_CITATION_06.
 */
using UnityEngine;

public class QuoteSelector : MonoBehaviour {

	public UILabel QuoteLabel;

	// Use this for initialization
	void Start () {

		int i = Random.Range (1,7);

		string Text = Localization.Get("LOADING_CITATION_0" + i);
		QuoteLabel.text = Text;
	
	}
	
}
