// Stand-in for the Google Play Games plugin's PlayGamesPlatform (the plugin is not here): a social platform kept on
// the device. Its local user signs in at once; achievement progress and best leaderboard scores are kept as the
// service would keep them (in PlayGames.json in the save folder, so a later run finds them); an unlocked achievement's
// banner and the achievements and leaderboard screens are printed on standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;

		readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
		Account account = new Account();
		string file;

		/// <summary>What the service keeps for the player: achievement progress (percent) and best score per board.</summary>
		sealed class Account
		{
			public Dictionary<string, double> achievements { get; set; } = new Dictionary<string, double>();
			public Dictionary<string, long> bestScores { get; set; } = new Dictionary<string, long>();
		}

		/// <summary>Makes Play Games the platform behind UnityEngine.Social.</summary>
		public static PlayGamesPlatform Activate()
		{
			if (instance == null)
				instance = new PlayGamesPlatform();
			Social.Active = instance;
			return instance;
		}

		/// <summary>The account of the save folder in use (read again when the folder changes).</summary>
		Account Data
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, "PlayGames.json");
				if (file != path)
				{
					file = path;
					account = File.Exists(path) ? JsonSerializer.Deserialize<Account>(File.ReadAllText(path)) ?? new Account() : new Account();
				}
				return account;
			}
		}

		void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllText(file, JsonSerializer.Serialize(account));
		}

		public ILocalUser localUser { get { return user; } }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool ok = user.authenticated;
			if (ok)
			{
				double old;
				if (!Data.achievements.TryGetValue(achievementID, out old) || progress > old)
				{
					Data.achievements[achievementID] = progress;
					Save();
					if (progress >= 100)
						Console.WriteLine("Play Games: achievement unlocked " + achievementID);
				}
			}
			if (callback != null)
				callback(ok);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			bool ok = user.authenticated;
			if (ok)
			{
				long old;
				if (!Data.bestScores.TryGetValue(board, out old) || score > old)
				{
					Data.bestScores[board] = score;
					Save();
				}
			}
			if (callback != null)
				callback(ok);
		}

		public void ShowAchievementsUI()
		{
			if (!user.authenticated)
			{
				Debug.Log("Play Games: ShowAchievementsUI needs a signed-in user.");
				return;
			}
			Console.WriteLine("Play Games achievements:");
			if (Data.achievements.Count == 0)
				Console.WriteLine("  none");
			foreach (var a in Data.achievements)
				Console.WriteLine("  " + a.Key + " " + a.Value.ToString("0.##", CultureInfo.InvariantCulture) + "%");
		}

		public void ShowLeaderboardUI(string leaderboardId)
		{
			if (!user.authenticated)
			{
				Debug.Log("Play Games: ShowLeaderboardUI needs a signed-in user.");
				return;
			}
			Console.WriteLine("Play Games leaderboard " + leaderboardId + ":");
			long score;
			if (Data.bestScores.TryGetValue(leaderboardId, out score))
				Console.WriteLine("  1. " + PlayGamesLocalUser.Name + " " + score.ToString(CultureInfo.InvariantCulture));
			else
				Console.WriteLine("  no scores");
		}

		/// <summary>Shows every board that holds a score.</summary>
		public void ShowLeaderboardUI()
		{
			foreach (string board in new List<string>(Data.bestScores.Keys))
				ShowLeaderboardUI(board);
		}

		sealed class PlayGamesLocalUser : ILocalUser
		{
			public const string Name = "Local Player";

			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = true;
				if (callback != null)
					callback(true);
			}
		}
	}
}
