using UnityEngine;

namespace GameData
{
	/// <summary>
	/// Blitz standings as the server last said; the wins themselves are the user's.
	/// </summary>
	public static class Blitz
	{
		public static int WorldPlace;
		public static int DailyPlace;
		public static int LeaguePlace;

		public static BlitzUser[] World = new BlitzUser[0];
		public static BlitzUser[] Daily = new BlitzUser[0];
		public static BlitzUser[] League = new BlitzUser[0];

		public static int Wins
		{
			get { return Engine.User.Wins; }
		}

		public static int DailyWins
		{
			get { return Engine.User.DailyWins; }
		}

		// Ten wins a league, up to league 19.
		public static int LeagueId
		{
			get { return Mathf.Min(1 + Wins / 10, 19); }
		}
	}

	public class BlitzUser
	{
		public string Id;
		public string Name;
		public int Wins;
		public int DailyWins;
		public int League;
		public Avatar Avatar;
	}
}
