// Stand-in for the Unity engine's Social API: a local platform, as in the editor, and no game service.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		/// <summary>
		/// A plain field with no default, so it stays null until something sets it, and every
		/// member below then throws. Unity's Social.Active instead falls back to a built-in local
		/// platform.
		/// </summary>
		public static ISocialPlatform Active;

		public static ILocalUser localUser
		{
			get { return Active.localUser; }
		}

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Active.ReportScore(score, board, callback);
		}

		public static void ShowLeaderboardUI()
		{
			Active.ShowLeaderboardUI();
		}

		public static void ShowAchievementsUI()
		{
			Active.ShowAchievementsUI();
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	/// <summary>
	/// Has only two members here. Unity's ILocalUser also has friends and underage, and inherits
	/// the profile members such as userName and id.
	/// </summary>
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	/// <summary>
	/// Much narrower than Unity's ISocialPlatform, which can also load scores, achievements and
	/// users.
	/// </summary>
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowLeaderboardUI();
		void ShowAchievementsUI();
	}

	// The editor's platform: signing in succeeds and scores are kept on this machine.
	public class Local : ISocialPlatform, ILocalUser
	{
		public readonly Dictionary<string, long> scores = new Dictionary<string, long>();
		public bool authenticated { get; private set; }

		public ILocalUser localUser
		{
			get { return this; }
		}

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			callback(true);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			scores[board] = score;
			callback(true);
		}

		public void ShowLeaderboardUI()
		{
			Debug.Log("Leaderboards: " + string.Join(", ", scores));
		}

		public void ShowAchievementsUI()
		{
			Debug.Log("Achievements: none");
		}
	}
}
