// Stand-in for the Facebook SDK's AccessToken class (outside code, not available here): the token of the signed-in
// local test user, with the permissions granted at login.
using System;
using System.Collections.Generic;

namespace Facebook.Unity {
	public class AccessToken {
		internal AccessToken(string tokenString, string userId, DateTime expirationTime, IEnumerable<string> permissions) {
			TokenString = tokenString;
			UserId = userId;
			ExpirationTime = expirationTime;
			Permissions = permissions;
		}

		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; private set; }
		public string UserId { get; private set; }
		public DateTime ExpirationTime { get; private set; }
		public IEnumerable<string> Permissions { get; private set; }
	}
}
