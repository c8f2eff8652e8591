/*
 * An image placement inherited from ImageData plus an id that names the boost.
 */
using System;

[Serializable]
public class BoostData : ImageData
{
	public string id;
}
