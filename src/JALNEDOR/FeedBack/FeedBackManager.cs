/*
 * Creates a JsonController for the feedback Send URL with the user id, type, comment and app
 * version as alternating name and value arguments. Both callbacks are optional.
 */
using System;
using JALNEDOR.Json;

namespace JALNEDOR.FeedBack {
	public static class FeedBackManager {

		/// <summary>
		/// 意見を送信する
		/// </summary>
		public static JsonController<FeedBackJson> Send(string generate_id, int type, string comment, string app_ver, Action<FeedBackJson> success = null, Action failure = null) {
			return new JsonController<FeedBackJson>(Url.FeedBack("Send"), success, failure, "generate_id", generate_id, "type", type, "comment", comment, "app_ver", app_ver);
		}
	}
}
