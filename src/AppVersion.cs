using UnityEngine;

// The installed version (an asset): major = graphics set, minor = levels and sounds, compared with the
// configuration's minimum versions.
public class AppVersion : ScriptableObject {
	public int majorVersion;
	public int minorVersion;
}
