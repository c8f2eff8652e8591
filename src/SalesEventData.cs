/*
 * Sale event for the pack named by idPack: begin and end dates, carence, duration, discount, a
 * GameCondition list, old PriceData prices and typeShow.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SalesEventData {
	public string name;
	public string idPack;
	public string type;
	public DateTime dateBegin;
	public DateTime dateEnd;
	public float carence;
	public float duration;
	public int discount;
	
	public List<GameCondition> conditions;
	
	public List<PriceData> oldPrices;
	
	public string typeShow;
}
