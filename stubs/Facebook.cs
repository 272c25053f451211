// Stand-in for the Facebook SDK for Unity (Facebook.Unity), a sign-in service these machines cannot
// reach. It logs in as the user the environment names: FB_USER_ID (a number) and FB_USER_NAME; with no
// FB_USER_ID it refuses. Graph requests answer that user's id and name, and for a picture a blank
// texture; a shared story is printed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public class AccessToken
	{
		public static AccessToken CurrentAccessToken;
		public string UserId;
	}

	public class GraphResult
	{
		public IDictionary<string, object> ResultDictionary;
		public Texture2D Texture;
	}

	public static class FB
	{
		public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

		public static void Init(Action onInitComplete) => onInitComplete();

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action onLogin)
		{
			string id = Environment.GetEnvironmentVariable("FB_USER_ID");
			AccessToken.CurrentAccessToken = string.IsNullOrEmpty(id) ? null : new AccessToken { UserId = id };
			Debug.Log("[facebook] " + (IsLoggedIn ? "logged in as " + id : "login refused: no FB_USER_ID"));
			onLogin();
		}

		public static void API(string query, Action<GraphResult> callback)
		{
			string id = AccessToken.CurrentAccessToken.UserId;
			callback(new GraphResult
			{
				ResultDictionary = new Dictionary<string, object> { ["id"] = id, ["name"] = Environment.GetEnvironmentVariable("FB_USER_NAME") ?? "" },
				Texture = query.Contains("picture") ? new Texture2D(50, 50) { name = "picture of " + id } : null,
			});
		}

		public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource) =>
			Debug.Log("[facebook] shares \"" + linkName + "\": " + linkCaption + " " + link);
	}
}
