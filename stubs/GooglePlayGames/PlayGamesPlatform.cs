// Stand-in for the Google Play Games plugin's PlayGamesPlatform (the plugin is not here): a social platform kept on
// the device. Its local user signs in at once; achievement progress and best leaderboard scores are kept for the run;
// the achievements and leaderboard screens are printed on standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		static PlayGamesPlatform instance;

		readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
		readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
		readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();

		/// <summary>Makes Play Games the platform behind UnityEngine.Social.</summary>
		public static PlayGamesPlatform Activate()
		{
			if (instance == null)
				instance = new PlayGamesPlatform();
			Social.Active = instance;
			return instance;
		}

		public ILocalUser localUser { get { return user; } }

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool ok = user.authenticated;
			if (ok)
			{
				double old;
				if (!achievements.TryGetValue(achievementID, out old) || progress > old)
					achievements[achievementID] = progress;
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
				if (!bestScores.TryGetValue(board, out old) || score > old)
					bestScores[board] = score;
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
			if (achievements.Count == 0)
				Console.WriteLine("  none");
			foreach (var a in achievements)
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
			if (bestScores.TryGetValue(leaderboardId, out score))
				Console.WriteLine("  1. " + PlayGamesLocalUser.Name + " " + score.ToString(CultureInfo.InvariantCulture));
			else
				Console.WriteLine("  no scores");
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
