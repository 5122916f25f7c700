// Stand-in for the Unity engine's Social API and Game Center platform (not the real engine): nobody is
// signed in; requests are answered as failed.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface IScore { }

	public interface IAchievement
	{
		string id { get; }
		double percentCompleted { get; }
	}

	public interface ILocalUser
	{
		bool authenticated { get; }
		void LoadFriends(Action<bool> callback);
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform
	{
		/// No banner is ever shown: nothing is drawn and no achievement is completed.
		public static void ShowDefaultAchievementCompletionBanner(bool value) { }
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public bool authenticated { get { return false; } }
			/// Friends need a signed-in user: fails.
			public void LoadFriends(Action<bool> callback) { if (callback != null) callback(false); }
		}

		public static ILocalUser localUser { get; } = new LocalUser();

		/// Not signed in, so the report fails.
		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (callback != null) callback(false);
		}

		/// Not signed in: no scores.
		public static void LoadScores(string leaderboardID, Action<IScore[]> callback)
		{
			if (callback != null) callback(new IScore[0]);
		}
	}
}
