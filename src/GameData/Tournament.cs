using System;
using UnityEngine;

namespace GameData
{
	/// <summary>
	/// One tournament a UTC day. The bought entry and the attempts are stored with the day's id, so
	/// they lapse at midnight; the rest is what the server last said.
	/// </summary>
	public static class Tournament
	{
		public static int Score;
		public static int Place;
		public static int TournamentId;

		public static string WinnerName = string.Empty;
		public static string WinnerId = string.Empty;
		public static Avatar WinnerAvatar = Avatars.items[0];

		public static TournamentUser[] World = new TournamentUser[0];
		public static TournamentUser[] Friends = new TournamentUser[0];
		public static int UpdateTrack;

		public static int ChalangeIndex;
		public static int ChalangeBackMoves;
		public static int ChalangeRestarts;
		public static float ChalangeTime;
		public static int ChalangeScore;

		/// <summary>
		/// Days since 1970-01-01 UTC.
		/// </summary>
		public static int Id
		{
			get { return (int)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalDays; }
		}

		/// <summary>
		/// Seconds until the next UTC midnight.
		/// </summary>
		public static float TimeLeft
		{
			get
			{
				DateTime now = DateTime.UtcNow;
				return (float)(now.Date.AddDays(1) - now).TotalSeconds;
			}
		}

		public static bool Access
		{
			get { return GetToday("ta") != 0; }
			set { SetToday("ta", value ? 1 : 0); }
		}

		public static int Attempt
		{
			get { return GetToday("tat"); }
			set { SetToday("tat", value); }
		}

		// The entry pays for the first challenge.
		public static int Price
		{
			get { return Attempt == 0 ? 0 : 10; }
		}

		public static bool IsWinner
		{
			get { return !string.IsNullOrEmpty(WinnerId) && WinnerId == Engine.User.UID; }
		}

		public static int CalculateScore(float time, int movesLeft, int restarts, int backMoves)
		{
			return movesLeft * 300 + 1000 + 3000 - (int)(time * 100) + 3000 - restarts * 100 + 3000 - backMoves * 20;
		}

		public static void StartNewTournament()
		{
			Access = true;
			Attempt = 0;
		}

		public static void StartNewChalange()
		{
			ChalangeIndex = 0;
			ChalangeBackMoves = 0;
			ChalangeRestarts = 0;
			ChalangeTime = 0;
			ChalangeScore = 0;
		}

		public static string PlaceTostring()
		{
			return Place == 0 ? "-" : Place.ToString();
		}

		public static string FriendsPlaceTostring()
		{
			// No score in today's tournament yet.
			if (TournamentId != Id)
				return "-";

			int place = 1;

			for (int i = 0; i < Friends.Length; i++)
				if (Friends[i].Id != Engine.User.UID && Friends[i].Score > Score)
					place++;

			return place.ToString();
		}

		// A value counts only for the tournament it was stored in ("<key>d" keeps that id).
		static int GetToday(string key)
		{
			return PlayerPrefs.GetInt(key + "d", -1) == Id ? PlayerPrefs.GetInt(key, 0) : 0;
		}

		static void SetToday(string key, int value)
		{
			PlayerPrefs.SetInt(key + "d", Id);
			PlayerPrefs.SetInt(key, value);
			PlayerPrefs.Save();
		}
	}

	public class TournamentUser
	{
		public string Id;
		public string Name;
		public int Score;
		public Avatar Avatar;
	}
}
