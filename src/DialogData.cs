/*
 * DialogData names a background and an ordered list of quotes; each QuoteData holds a text id,
 * position, popup size, state image and one CharacterRefData (int id and position). CharacterData
 * describes a character by int id, image, name, job and Open Graph URL.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DialogData {
	public string id;
	public string background;
	public List<QuoteData> quotes;
}

[Serializable]
public class QuoteData {
	public string idText;
	public string position;
	public int popupSize;
	public string stateImg;
	public CharacterRefData characters;
}
[Serializable]
public class CharacterRefData {
	public int id;
	public string position;
}


[Serializable]
public class CharacterData {
	public int id;
	public string img;
	public string name;
	public string job;
	public string urlOG;
}
