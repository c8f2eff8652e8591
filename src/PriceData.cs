/*
 * A GameResource plus a currency; the constructor starts type and value empty, with qty 0.
 */
using System;
[Serializable]
public class PriceData : GameResource
{
	public string currency;
	public PriceData():base(string.Empty, string.Empty, 0)
	{}
}
