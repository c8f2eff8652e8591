/*
 * At start, sets the sprite to the prefix plus a language code, so French yields prefix_fr. An
 * Unknown system language falls back to en.
 */
using UnityEngine;

public class LocalizedSprite : MonoBehaviour
{
	public string	spriteNamePrefix;

	void Start()
	{
		UISprite	sprite = GetComponent<UISprite>();
		if(sprite != null && spriteNamePrefix != string.Empty)
		{
			string language = Application.systemLanguage.ToString();
			if(language == "Unknown")
			{
				language = "en";
			}
			language = language.Substring(0, 2).ToLower();
			sprite.spriteName = spriteNamePrefix + "_" + language;
		}
	}
}
