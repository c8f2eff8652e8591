/*
 * Debug settings popup that toggles the player's debug mode and selects one of three platform
 * settings. Start lights the icon matching the current settings name: icon 0 for "Prod", 1 for
 * "Beta" and 2 for "Dev". ClickSetting then lights only the clicked icon and passes its list index
 * to SetSettingsValue.
 */
using UnityEngine;

public class PopupDebugSettings : MonoBehaviour 
{
	public CheckBox cbDebug;
	public System.Collections.Generic.List<UISprite> settingIcons;

	// Use this for initialization
	void Start () 
	{
		cbDebug.IsChecked = Singleton<PlayerDataController>.Instance.DEBUG_MODE;
		cbDebug.onClickHandler += ClickOnDebug;

		foreach(UISprite star in settingIcons)
		{
			UIEventListener.Get(star.gameObject).onClick = ClickSetting;
		}

		string plateformSet = Singleton<PlayerDataController>.Instance.MyPlateformSettings.name;
		// These are substring checks, so a name containing more than one of these words lights
		// more than one icon. Icons matching none keep their sprite.
		if (plateformSet.IndexOf ("Dev") != -1)
		{
			settingIcons[2].spriteName = "etoile_03";
		}
		if (plateformSet.IndexOf ("Beta") != -1)
		{
			settingIcons[1].spriteName = "etoile_03";
		}
		if (plateformSet.IndexOf ("Prod") != -1)
		{
			settingIcons[0].spriteName = "etoile_03";
		}
	}

	void ClickOnDebug(bool _value)
	{
		Singleton<PlayerDataController>.Instance.DEBUG_MODE = _value;
	}

	void ClickSetting(GameObject go)
	{
		for(int i = 0 ; i < settingIcons.Count ; i++)
		{
			if(go == settingIcons[i].gameObject)
			{
				settingIcons[i].spriteName = "etoile_03";
				Singleton<PlayerDataController>.Instance.SetSettingsValue(i);
			}
			else
			{
				settingIcons[i].spriteName = "etoile_03_holder";
			}
		}
	}
}
