// Stand-in for GooglePlayGames' PlayGamesPlatform (leaderboards): it prints what it is asked.
using StandIn;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static readonly PlayGamesPlatform _instance = new PlayGamesPlatform();

		PlayGamesPlatform() { }

		public static bool DebugLogEnabled { get; set; }
		public static PlayGamesPlatform Instance { get { return _instance; } }

		public static PlayGamesPlatform Activate()
		{
			Engine.Print("PlayGamesPlatform: activated");
			return _instance;
		}

		/// <summary>
		/// Only prints here; the real method opens that leaderboard's UI.
		/// </summary>
		public void ShowLeaderboardUI(string leaderboardId) { Engine.Print("PlayGamesPlatform: leaderboard " + leaderboardId + " shown"); }
	}
}
