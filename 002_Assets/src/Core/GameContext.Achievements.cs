using Leaderboard;

namespace Core
{
	/// <summary>
	/// The game's services, reached through ServiceLocator&lt;GameContext&gt;.Instance. This part: achievements,
	/// leaderboards, Facebook, the play session.
	/// </summary>
	partial class GameContext
	{
		#region Achievement services
		/// <summary>
		/// Each is created with the GameContext, one instance for its lifetime.
		/// </summary>
		internal SessionAchievementStore AchievementManager = new SessionAchievementStore();
		internal LeaderboardStorage LeaderBoardStorage = new LeaderboardStorage();
		internal FacebookController FacebookController = new FacebookController();
		internal SessionData Session = new SessionData();
		#endregion
	}
}
