// Stand-in for the Facebook SDK's platform side (Facebook.IFacebook, AndroidFacebook, FBComponentFactory, HttpMethod):
// there is no network here, so AndroidFacebook is a local sign-in service. It logs in one fixed local user with no
// friends and answers the Graph calls the game makes from what was posted. Like the SDK's cached access token and the
// Graph server, the login and the posted score outlive a run (Facebook.json in the save folder). The login dialog,
// a posted score and Feed are printed on standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Facebook.MiniJSON;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod
	{
		GET,
		POST,
	}

	public interface IFacebook
	{
		void Init(Action onInitComplete);
		bool IsLoggedIn { get; }
		string UserId { get; }
		void Login(string scope, FacebookDelegate callback);
		void Logout();
		void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData);
		void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture,
			string mediaSource, string actionName, string actionLink, string reference,
			Dictionary<string, string[]> properties, FacebookDelegate callback);
	}

	/// <summary>Hands out one shared instance of each SDK component.</summary>
	public static class FBComponentFactory
	{
		static readonly Dictionary<Type, object> components = new Dictionary<Type, object>();

		public static T GetComponent<T>() where T : class, new()
		{
			object c;
			if (!components.TryGetValue(typeof(T), out c))
			{
				c = new T();
				components[typeof(T)] = c;
			}
			return (T)c;
		}
	}

	/// <summary>
	/// The local Facebook: Login signs in the fixed local user; callbacks are called at once.
	/// Graph calls answered: "/me?fields=..." → {id, name, friends:{data:[]}}; POST "{id}/scores" with form "score"
	/// keeps the score; GET "{id}/score" or "{id}/scores" → {data:[{score, user}]} (empty data before any post);
	/// "/{id}/picture?..." → a blank Texture2D of the asked width and height. Anything else, or a user call while
	/// logged out, answers an Error. Feed posts as the local user (the share dialog needs no prior Login), is printed
	/// on standard output as "Facebook Feed: name | caption | description | link" and answers {post_id}.
	/// </summary>
	public sealed class AndroidFacebook : IFacebook
	{
		const string LocalUserId = "100000000000001";
		const string LocalUserName = "Local Player";

		bool loggedIn;
		long? postedScore;
		int feedCount;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "Facebook.json"); } }

		/// <summary>Reads the kept login and score: {"logged_in": bool, "score": n}.</summary>
		public void Init(Action onInitComplete)
		{
			var kept = File.Exists(FilePath) ? Json.Deserialize(File.ReadAllText(FilePath)) as Dictionary<string, object> : null;
			object v;
			loggedIn = kept != null && kept.TryGetValue("logged_in", out v) && v is bool b && b;
			postedScore = kept != null && kept.TryGetValue("score", out v) && v is long l ? l : (long?)null;
			if (onInitComplete != null)
				onInitComplete();
		}

		public bool IsLoggedIn { get { return loggedIn; } }

		public string UserId { get { return loggedIn ? LocalUserId : ""; } }

		void Save()
		{
			var kept = new Dictionary<string, object> { { "logged_in", loggedIn } };
			if (postedScore.HasValue)
				kept["score"] = postedScore.Value;
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, Json.Serialize(kept));
		}

		public void Login(string scope, FacebookDelegate callback)
		{
			loggedIn = true;
			Save();
			Console.WriteLine("Facebook Login: " + LocalUserName + " (" + scope + ")");
			Answer(callback, Json.Serialize(new Dictionary<string, object> {
				{ "is_logged_in", true },
				{ "user_id", LocalUserId },
				{ "granted_scopes", scope ?? "" },
			}));
		}

		public void Logout()
		{
			loggedIn = false;
			Save();
			Console.WriteLine("Facebook Logout");
		}

		public void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData)
		{
			string path = query ?? "";
			string queryString = "";
			int q = path.IndexOf('?');
			if (q >= 0)
			{
				queryString = path.Substring(q + 1);
				path = path.Substring(0, q);
			}
			string[] parts = path.Trim('/').Split('/');
			string subject = parts[0];
			string edge = parts.Length > 1 ? parts[1] : "";

			// Profile pictures are public: they are answered whether or not anyone is logged in.
			if (method == HttpMethod.GET && edge == "picture" && parts.Length == 2)
			{
				var result = new FBResult("");
				var texture = new Texture2D(QueryInt(queryString, "width", 50), QueryInt(queryString, "height", 50));
				texture.name = "Facebook/picture/" + subject;
				result.Texture = texture;
				Answer(callback, result);
				return;
			}

			if (!loggedIn)
			{
				Fail(callback, "An active access token must be used to query information about the current user.");
				return;
			}
			if (subject != "me" && subject != LocalUserId)
			{
				Fail(callback, "(#803) Some of the aliases you requested do not exist: " + subject);
				return;
			}

			if (method == HttpMethod.GET && parts.Length == 1)
			{
				Answer(callback, Json.Serialize(new Dictionary<string, object> {
					{ "id", LocalUserId },
					{ "name", LocalUserName },
					{ "friends", new Dictionary<string, object> { { "data", new List<object>() } } },
				}));
				return;
			}
			if (parts.Length == 2 && (edge == "scores" || edge == "score"))
			{
				if (method == HttpMethod.POST)
				{
					string s;
					long score;
					if (formData == null || !formData.TryGetValue("score", out s) ||
						!long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out score))
					{
						Fail(callback, "(#100) The parameter score is required");
						return;
					}
					postedScore = score;
					Save();
					Console.WriteLine("Facebook score: " + score.ToString(CultureInfo.InvariantCulture));
					Answer(callback, Json.Serialize(new Dictionary<string, object> { { "success", true } }));
					return;
				}
				var data = new List<object>();
				if (postedScore.HasValue)
				{
					data.Add(new Dictionary<string, object> {
						{ "score", postedScore.Value },
						{ "user", new Dictionary<string, object> { { "id", LocalUserId }, { "name", LocalUserName } } },
					});
				}
				Answer(callback, Json.Serialize(new Dictionary<string, object> { { "data", data } }));
				return;
			}
			Fail(callback, "Unsupported " + method + " request: " + query);
		}

		public void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription, string picture,
			string mediaSource, string actionName, string actionLink, string reference,
			Dictionary<string, string[]> properties, FacebookDelegate callback)
		{
			feedCount++;
			Console.WriteLine("Facebook Feed: " + linkName + " | " + linkCaption + " | " + linkDescription + " | " + link);
			Answer(callback, Json.Serialize(new Dictionary<string, object> {
				{ "post_id", LocalUserId + "_" + feedCount.ToString(CultureInfo.InvariantCulture) },
			}));
		}

		static int QueryInt(string queryString, string name, int fallback)
		{
			foreach (string pair in queryString.Split('&'))
			{
				int eq = pair.IndexOf('=');
				int value;
				if (eq > 0 && pair.Substring(0, eq) == name &&
					int.TryParse(pair.Substring(eq + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
					return value;
			}
			return fallback;
		}

		static void Answer(FacebookDelegate callback, string text)
		{
			Answer(callback, new FBResult(text));
		}

		static void Answer(FacebookDelegate callback, FBResult result)
		{
			if (callback != null)
				callback(result);
		}

		static void Fail(FacebookDelegate callback, string error)
		{
			Answer(callback, new FBResult("", error));
		}
	}
}
