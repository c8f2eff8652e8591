// Stand-in for the Facebook SDK's result classes (outside code, not available here): each result carries a JSON
// text (RawResult) and reads its values from that text parsed by MiniJSON (ResultDictionary).
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity {
	public class ResultContainer {
		public ResultContainer(string rawResult) {
			RawResult = rawResult;
			ResultDictionary = MiniJSON.Json.Deserialize(rawResult) as Dictionary<string, object>;
		}

		public string RawResult { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }
	}

	public abstract class ResultBase : IInternalResult {
		internal ResultBase(ResultContainer result) {
			RawResult = result.RawResult;
			ResultDictionary = result.ResultDictionary;
			Error = Text("error");
			CallbackId = Text("callback_id");
			object cancelled;
			Cancelled = ResultDictionary != null && ResultDictionary.TryGetValue("cancelled", out cancelled) && true.Equals(cancelled);
		}

		public virtual string Error { get; private set; }
		public virtual IDictionary<string, object> ResultDictionary { get; private set; }
		public virtual string RawResult { get; private set; }
		public virtual bool Cancelled { get; private set; }
		public virtual string CallbackId { get; private set; }

		protected string Text(string key) {
			object value;
			if (ResultDictionary != null && ResultDictionary.TryGetValue(key, out value))
				return value as string;
			return null;
		}
	}

	public class LoginResult : ResultBase, ILoginResult {
		/// <summary>
		/// The token is taken as given rather than read from the result's fields as the SDK does,
		/// so a token in the JSON body alone is not picked up.
		/// </summary>
		internal LoginResult(ResultContainer result, AccessToken token) : base(result) {
			AccessToken = token;
		}

		public AccessToken AccessToken { get; private set; }
	}

	public class AppRequestResult : ResultBase, IAppRequestResult {
		internal AppRequestResult(ResultContainer result) : base(result) {
			RequestID = Text("request");
			List<string> to = new List<string>();
			object list;
			if (ResultDictionary != null && ResultDictionary.TryGetValue("to", out list) && list is List<object>) {
				foreach (object id in (List<object>)list)
					to.Add(id as string);
			}
			To = to;
		}

		public string RequestID { get; private set; }
		public IEnumerable<string> To { get; private set; }
	}

	public class GraphResult : ResultBase, IGraphResult {
		internal GraphResult(ResultContainer result, Texture2D texture) : base(result) {
			ResultList = MiniJSON.Json.Deserialize(result.RawResult) as IList<object>;
			Texture = texture;
		}

		public IList<object> ResultList { get; private set; }
		public Texture2D Texture { get; private set; }
	}

	public class AppLinkResult : ResultBase, IAppLinkResult {
		internal AppLinkResult(ResultContainer result) : base(result) {
			Url = Text("url");
			TargetUrl = Text("target_url");
			Ref = Text("ref");
			object extras;
			if (ResultDictionary != null && ResultDictionary.TryGetValue("extras", out extras))
				Extras = extras as IDictionary<string, object>;
		}

		public string Url { get; private set; }
		public string TargetUrl { get; private set; }
		public string Ref { get; private set; }
		public IDictionary<string, object> Extras { get; private set; }
	}
}
