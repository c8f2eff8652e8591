/*
 * Serializable map root that holds the list of ChapterData.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Map {
	public List<ChapterData> chapters;
}
