/*
 * Map chapter with a story id, position, background and icon, plus its levels, boosts, one barrier
 * and a list of image placements.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ChapterData : Descriptible {
	public int idStory;
	public int x;
	public int y;
	public string backgroundUrl;
	public string icon;

	public List<LevelDesc> levels;
	public List<BoostData> boosts;
	public Barrier barrier;
	public List<ImageData> images;
}
