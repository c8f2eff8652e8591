/*
 * Loads the translation file for the device's system language, falling back to English when it is
 * missing or empty. It parses the file's key=value lines into a dictionary and installs it in
 * Localization under that language name. It then broadcasts a LANGUAGE_SET event so displayed text
 * can update.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class LangController :  Singleton<LangController> {
	public LangController(){}

	/// <summary>
	/// Resource id prefix; the language name is appended, e.g.
	/// "resource.master.resource.i18n.French".
	/// </summary>
	private static string LANGUAGE_RESOURCE_PREFIX = "resource.master.resource.i18n.";
	
	/**
	 * Fill I18n localization framework with the i18n asset 
	 */
	public void InitLang() 
	{
		// The enum name, e.g. SystemLanguage.French gives "French".
		string key = Application.systemLanguage.ToString();
		TextFile asset = Singleton<ResourceDataController>.Instance.Load<TextFile>(LANGUAGE_RESOURCE_PREFIX + key);
		if(asset == null || string.IsNullOrEmpty(asset.text)){
			key = "English";
			asset = Singleton<ResourceDataController>.Instance.Load<TextFile>(LANGUAGE_RESOURCE_PREFIX + key);
		}
		
		asset = Singleton<ResourceDataController>.Instance.Load<TextFile>(LANGUAGE_RESOURCE_PREFIX + key);
		
		Dictionary<string, string> currentLangDict = null;
		// asset.text is read without a null check, so if the English file is also missing, an
		// exception ends the method before Localization.Set.
		currentLangDict = FillDico(asset.text);
		Localization.Set(key, currentLangDict);
		
		// change the localized string without restart 
		Singleton<GlobalEventListener>.Instance.BroadcastEvent<string>("LANGUAGE_SET", key);
	}

	/**
	 * Fill a dictionary and return it. Menu language or story language.
	 */
	private Dictionary<string, string> FillDico(string file)
	{
		Dictionary<string, string> dictTmp = new Dictionary<string, string>();
		StringReader stringReader = new StringReader(file);
		string str = string.Empty;
		
		while( (str = stringReader.ReadLine()) != null)
		{
			// Only the first '=' splits the line: "A=b=c" gives key "A" and value "b=c". Lines
			// without '=' are skipped, and keys are not trimmed.
			int iPos = str.IndexOf('=');
			if(iPos < 0) {
				continue;
			}

			string key = str.Substring(0, iPos);
			string val = str.Substring(iPos+1);
			
			// Turns the two-character sequence \n written in the file into a real newline.
			val = val.Replace("\\n", "\n");
			
			// On a duplicate key, the first occurrence wins.
			if(!dictTmp.ContainsKey(key))
				dictTmp.Add(key, val);
		}
		
		return dictTmp;
	}
}
