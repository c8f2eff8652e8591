// Stand-ins for the engine's asset types (the engine is not available here): ScriptableObject, TextAsset, Texture and
// Texture2D (size read from the PNG header), AudioClip, AnimationClip.
using System;

namespace UnityEngine {
	public class ScriptableObject : Object {
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		public static ScriptableObject CreateInstance(Type type) {
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			Cloner.InitSerialized(so, 0);
			return so;
		}
	}

	public class TextAsset : Object {
		public string text { get; internal set; }
		public byte[] bytes { get; internal set; }
	}

	public class Texture : Object {
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
		}

		// Reads the size from a PNG header; other data is refused, as the engine refuses what it cannot decode.
		public bool LoadImage(byte[] data) {
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != (byte)'P') return false;
			width = ReadInt(data, 16);
			height = ReadInt(data, 20);
			return true;
		}

		static int ReadInt(byte[] d, int at) { return d[at] << 24 | d[at + 1] << 16 | d[at + 2] << 8 | d[at + 3]; }
	}

	public class AudioClip : Object { }

	public class AnimationClip : Object {
		public float length;
	}
}
