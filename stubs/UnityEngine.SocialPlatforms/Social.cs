// Stand-in for UnityEngine's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms.ISocialPlatform, ILocalUser,
// Local; the engine is not here). Social forwards to Social.Active, which is the local platform until a game service
// (PlayGamesPlatform.Activate) replaces it.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		static ISocialPlatform active;

		public static ISocialPlatform Active
		{
			get
			{
				if (active == null)
					active = new Local();
				return active;
			}
			set { active = value; }
		}

		public static ILocalUser localUser { get { return Active.localUser; } }

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Active.ReportProgress(achievementID, progress, callback);
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Active.ReportScore(score, board, callback);
		}

		public static void ShowAchievementsUI()
		{
			Active.ShowAchievementsUI();
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowAchievementsUI();
	}

	/// <summary>
	/// The platform on the device itself: the local user signs in at once; achievement progress and best scores are
	/// kept for the run; the achievements screen is printed on standard output.
	/// </summary>
	public class Local : ISocialPlatform
	{
		readonly LocalUser user = new LocalUser();
		readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
		readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();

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
			Console.WriteLine("Achievements (local):");
			if (achievements.Count == 0)
				Console.WriteLine("  none");
			foreach (var a in achievements)
				Console.WriteLine("  " + a.Key + " " + a.Value.ToString("0.##", CultureInfo.InvariantCulture) + "%");
		}

		sealed class LocalUser : ILocalUser
		{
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
