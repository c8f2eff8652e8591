using System;
using System.Collections.Generic;
using UnityEngine;

// A set of named sound clips (an asset), e.g. the boosters' sounds or a popup's opening sound.
public class SoundDescription : ScriptableObject {
	public List<ClipDescription> clips;

	[Serializable]
	public class ClipDescription {
		public string id;
		public AudioClip clip;
	}
}
