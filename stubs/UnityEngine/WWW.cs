// Stand-in for UnityEngine.WWW (the engine is not available here): fetches a file:// or http:// address. The fetch is
// done when the object is made, so a coroutine that yields it goes on at the next frame. WWWForm: the fields of a POST.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine {
	public class WWW : IDisposable {
		static readonly HttpClient client = new HttpClient();

		public string url { get; private set; }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public bool isDone { get { return true; } }

		public WWW(string url) : this(url, (byte[])null) { }

		public WWW(string url, WWWForm form) : this(url, form.data) { }

		public WWW(string url, byte[] postData) {
			this.url = url;
			try {
				Uri uri = new Uri(url);
				if (uri.IsFile) {
					bytes = File.ReadAllBytes(uri.LocalPath);
					return;
				}
				HttpResponseMessage response = postData == null ? client.GetAsync(uri).Result
					: client.PostAsync(uri, new ByteArrayContent(postData)).Result;
				bytes = response.Content.ReadAsByteArrayAsync().Result;
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			} catch (Exception e) {
				error = (e.InnerException ?? e).Message;
				bytes = new byte[0];
			}
		}

		public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }

		public Texture2D texture {
			get {
				Texture2D t = new Texture2D(8, 8);
				if (bytes != null) t.LoadImage(bytes);
				return t;
			}
		}

		// Unity releases the download's native resources; here there are none.
		public void Dispose() { }
	}

	public class WWWForm {
		readonly List<string> fields = new List<string>();

		public void AddField(string fieldName, string value) {
			fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value ?? ""));
		}

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); } }
	}
}
