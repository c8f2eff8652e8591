/*
 * A pair of strings, type and value; the parameterless constructor leaves both null.
 */
using System;
[Serializable]
public class CData
{
	public string type;
	public string value;
	
	public CData(string _type, string _value) {
		type = _type;
		value = _value;
	}

	public CData() {
	}
}
