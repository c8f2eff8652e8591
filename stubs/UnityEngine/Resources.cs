// Stand-in for UnityEngine.Resources (the engine is not available here). Assets come from the host's registered
// prefabs first, then from the Resources folder (setting GAME_RESOURCES, default Resources/ beside the assembly):
// text assets from .txt/.json/.bytes files, textures from .png files, audio clips from .wav/.ogg files, and
// ScriptableObject assets from .json files holding their serialized field values (an Object-typed field holds the
// Resources path of the asset it points at). A prefab and a file of the same name are told apart by the type asked.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine {
	public static class Resources {
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		static string Root {
			get {
				string root = Environment.GetEnvironmentVariable("GAME_RESOURCES");
				return string.IsNullOrEmpty(root) ? Path.Combine(AppContext.BaseDirectory, "Resources") : root;
			}
		}

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type type) {
			Object asset = EngineHost.FindAsset(path);
			GameObject go = asset as GameObject;
			if (go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			if (type.IsInstanceOfType(asset)) return asset;
			string key = type.FullName + ":" + path;
			if (cache.TryGetValue(key, out asset) && asset) return asset;
			asset = LoadFile(path, type);
			if (asset != null) {
				asset.name = Path.GetFileName(path);
				cache[key] = asset;
			}
			return asset;
		}

		static string Existing(string path, params string[] extensions) {
			foreach (string ext in extensions) {
				string file = Path.Combine(Root, path + ext);
				if (File.Exists(file)) return file;
			}
			return null;
		}

		static Object LoadFile(string path, Type type) {
			string file;
			if (type.IsAssignableFrom(typeof(TextAsset)) && (file = Existing(path, ".txt", ".json", ".bytes")) != null) {
				byte[] bytes = File.ReadAllBytes(file);
				TextAsset text = new TextAsset();
				text.bytes = bytes;
				text.text = Encoding.UTF8.GetString(bytes);
				return text;
			}
			if (type.IsAssignableFrom(typeof(Texture2D)) && (file = Existing(path, ".png")) != null) {
				Texture2D texture = new Texture2D(2, 2);
				texture.LoadImage(File.ReadAllBytes(file));
				return texture;
			}
			// Only the file's presence is checked and its contents are never read, so the clip
			// carries no audio data; Unity loads the sound from the file.
			if (type.IsAssignableFrom(typeof(AudioClip)) && Existing(path, ".wav", ".ogg") != null) return new AudioClip();
			if (typeof(ScriptableObject).IsAssignableFrom(type) && (file = Existing(path, ".json")) != null) {
				using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file))) {
					ScriptableObject so = ScriptableObject.CreateInstance(type);
					Populate(so, doc.RootElement);
					return so;
				}
			}
			return null;
		}

		/// <summary>
		/// Only drops the cached copy, so the next Load of that path builds a new object; Unity
		/// unloads the asset's data from memory instead.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) {
			foreach (KeyValuePair<string, Object> entry in new List<KeyValuePair<string, Object>>(cache))
				if (entry.Value == assetToUnload) cache.Remove(entry.Key);
		}

		/// <summary>
		/// Nothing is freed and the operation comes back already done; in Unity the unload of
		/// unreferenced assets runs over later frames.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() {
			AsyncOperation op = new AsyncOperation();
			op.isDone = true;
			return op;
		}

		internal static void ClearCache() { cache.Clear(); }

		static void Populate(object target, JsonElement json) {
			for (Type t = target.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					JsonElement value;
					if (Cloner.IsSerialized(f) && json.TryGetProperty(f.Name, out value)) f.SetValue(target, Convert(value, f.FieldType));
				}
			}
		}

		static object Convert(JsonElement value, Type type) {
			if (value.ValueKind == JsonValueKind.Null) return null;
			if (type == typeof(string)) return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
			if (type == typeof(bool)) return value.GetBoolean();
			if (type == typeof(int)) return value.GetInt32();
			if (type == typeof(long)) return value.GetInt64();
			if (type == typeof(float)) return (float)value.GetDouble();
			if (type == typeof(double)) return value.GetDouble();
			if (type.IsEnum) return value.ValueKind == JsonValueKind.String ? Enum.Parse(type, value.GetString()) : Enum.ToObject(type, value.GetInt32());
			if (typeof(Object).IsAssignableFrom(type)) return Load(value.GetString(), type);
			if (type.IsArray) {
				Array array = Array.CreateInstance(type.GetElementType(), value.GetArrayLength());
				int i = 0;
				foreach (JsonElement e in value.EnumerateArray()) array.SetValue(Convert(e, type.GetElementType()), i++);
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				IList list = (IList)Activator.CreateInstance(type);
				foreach (JsonElement e in value.EnumerateArray()) list.Add(Convert(e, type.GetGenericArguments()[0]));
				return list;
			}
			object obj = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
			Populate(obj, value);
			return obj;
		}
	}
}
