using System;
using System.Globalization;
using System.Text;
using UnityEngine;

// Reads typed commands: click NAME [N] (a tap, as NGUI delivers it; N: the N-th of the same-named objects), wait
// SECONDS (frames advance the clock), pinch PIXELS (a pinch at the screen centre, fingers moving apart by that many
// pixels), show (the active objects with their texts and sprites: the screen), quit.
static class Program {
	static void Main() {
		Scenes.Start();
		string line;
		while (!EngineHost.HasQuit && (line = Console.ReadLine()) != null) {
			string[] words = line.Trim().Split(new char[] { ' ' }, 2);
			switch (words[0]) {
				case "click":
					string name = words.Length > 1 ? words[1] : "";
					int which, space = name.LastIndexOf(' ');
					if (space > 0 && int.TryParse(name.Substring(space + 1), out which)) name = name.Substring(0, space);
					else which = 0;
					Console.WriteLine(Scenes.Click(name, which) ? "tapped" : "nothing to tap there");
					break;
				case "wait":
					EngineHost.Wait(float.Parse(words.Length > 1 ? words[1] : "1", CultureInfo.InvariantCulture));
					break;
				case "pinch":
					PinchGesture.Pinch(float.Parse(words.Length > 1 ? words[1] : "0", CultureInfo.InvariantCulture), new Vector2(Screen.width / 2f, Screen.height / 2f));
					EngineHost.Frame(1f / 30f);
					break;
				case "show":
					Show();
					break;
				case "quit":
					EngineHost.Quit();
					break;
				case "":
					break;
				default:
					Console.WriteLine("commands: click NAME [N], wait SECONDS, pinch PIXELS, show, quit");
					break;
			}
		}
		if (!EngineHost.HasQuit) EngineHost.Quit();
		GameServer.Stop();
	}

	static void Show() {
		Console.WriteLine("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		foreach (GameObject go in EngineHost.AllObjects) {
			if (!go.activeInHierarchy) continue;
			StringBuilder line = new StringBuilder();
			UILabel label = go.GetComponent<UILabel>();
			UISprite sprite = go.GetComponent<UISprite>();
			UITexture texture = go.GetComponent<UITexture>();
			Collider collider = go.GetComponent<Collider>();
			if (label != null && label.enabled) line.Append(" \"" + label.text.Replace("\n", "\\n") + "\"");
			if (sprite != null && sprite.enabled) line.Append(" sprite=" + sprite.spriteName);
			if (texture != null && texture.enabled && texture.mainTexture != null) line.Append(" texture=" + texture.mainTexture.name);
			if (collider != null && collider.enabled) line.Append(" [tap]");
			if (line.Length > 0 && go.transform.localScale.x != 1f) line.Append(" scale=" + go.transform.localScale.x.ToString(CultureInfo.InvariantCulture));
			if (line.Length > 0) Console.WriteLine("  " + NGUITools.GetHierarchy(go) + line);
		}
	}
}
