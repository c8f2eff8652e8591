// Stands in for the game's server (outside code, not available here): a small HTTP server on 127.0.0.1 that answers
// ServerLink's calls (POST <base><call> with form fields) from the state ServerState keeps. The host and the
// tests start it on a port and stop it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public static class GameServer {
	static HttpListener s_listener;
	static ServerState s_state;

	// The kept state, or a fresh one: the installed friends of the Facebook stand-in's test user are its first players.
	public static void Start(int port) {
		Stop();
		s_state = ServerState.Load();
		s_state.AddFriendsOf(ServerState.TestUser());
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		s_listener = listener;
		Thread thread = new Thread(delegate() { Serve(listener); });
		thread.IsBackground = true;
		thread.Start();
	}

	public static void Stop() {
		if (s_listener == null)
			return;
		s_listener.Close();
		s_listener = null;
	}

	static void Serve(HttpListener listener) {
		while (listener.IsListening) {
			HttpListenerContext context;
			try {
				context = listener.GetContext();
			} catch (Exception) {
				return;
			}
			Answer(context);
		}
	}

	static void Answer(HttpListenerContext context) {
		string body;
		using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
			body = reader.ReadToEnd();
		string call = context.Request.Url.AbsolutePath.Trim('/');
		string reply;
		int status = 200;
		try {
			lock (s_state) {
				reply = s_state.Handle(call, ParseForm(body));
				s_state.Save();
			}
			if (reply == null) {
				status = 404;
				reply = ServerState.Error("unknown call " + call);
			}
		} catch (Exception e) {
			status = 500;
			reply = ServerState.Error(e.Message);
		}
		byte[] bytes = Encoding.UTF8.GetBytes(reply);
		context.Response.StatusCode = status;
		context.Response.ContentType = "application/json";
		context.Response.ContentLength64 = bytes.Length;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	static Dictionary<string, string> ParseForm(string body) {
		Dictionary<string, string> form = new Dictionary<string, string>();
		foreach (string pair in body.Split('&')) {
			int eq = pair.IndexOf('=');
			if (eq > 0)
				form[Uri.UnescapeDataString(pair.Substring(0, eq))] = Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
		}
		return form;
	}
}
