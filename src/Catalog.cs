/*
 * Serializable store catalog whose pack list starts empty rather than null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Catalog {
	public List<CatalogPackData> packList = new List<CatalogPackData>();
}
