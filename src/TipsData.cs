/*
 * Serializable data holder for one tip entry, with no logic.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TipsData
{
	public List<string> achiev;
	public string idText;
	public List<string> gameplay;
    public string img;
    public string booster;
}
