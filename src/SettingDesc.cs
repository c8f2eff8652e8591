/*
 * Serializable holder for a setting profile name and a debug string.
 */
using UnityEngine;
using System;

[Serializable]
public class SettingDesc {

	public string settingProfileName;
    public string settingdebug; ///< 调试参数

}
