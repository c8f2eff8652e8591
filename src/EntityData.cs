/*
 * Descriptible entity with an icon, a quantity, a default maximum, a reload timer and an Open
 * Graph URL.
 */
using System;

[Serializable]
public class EntityData : Descriptible
{
	public string icon;
	public int quantity;
	public int maxDefault;
	public int timerReload;
	
	public string urlOpenGraph;
}
