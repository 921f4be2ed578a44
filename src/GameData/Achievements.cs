/*
 * Tracks achievement progress per type in PlayerPrefs and completes entries of a fixed table once
 * their type's progress reaches their target. SetProgress, AddProgress and SetFailed all go
 * through Store, which writes the value and then runs Check; Check marks and reports new
 * completions, recounts and saves. LoadAchievements merges completions from the Unity Social
 * platform when the local user is signed in. Completion flags live in PlayerPrefs under each
 * item's id, so Achievement objects keep no state beyond id, type and target.
 */
using UnityEngine;

namespace GameData
{
	/// <summary>
	/// Member names become part of the "ap_" progress keys, so renaming one loses that type's
	/// stored progress.
	/// </summary>
	public enum AchievementType
	{
		Level,
		Blitz,
		Legue,
		Tournament,
		Share
	}

	/// <summary>
	/// One progress value a type ("ap_" + type); an item completes once its type's progress reaches
	/// its target and stays completed ("ac_" + id) until reset.
	/// </summary>
	public static class Achievements
	{
		/// <summary>
		/// Every id here is also the suffix of its "ac_" completion key, so changing an id loses
		/// that item's saved completion.
		/// </summary>
		public static Achievement[] Items = new Achievement[]{
			// Level: the GlobalId of the level won; traveller N is the first level of stage N+1.
			new Achievement(FillshapeGPG.achievement_great_start, AchievementType.Level, 1),
			new Achievement(FillshapeGPG.achievement_traveller, AchievementType.Level, 1001),
			new Achievement(FillshapeGPG.achievement_traveller_2, AchievementType.Level, 2001),
			new Achievement(FillshapeGPG.achievement_traveller_3, AchievementType.Level, 3001),
			new Achievement(FillshapeGPG.achievement_traveller_4, AchievementType.Level, 4001),
			new Achievement(FillshapeGPG.achievement_traveller_5, AchievementType.Level, 5001),
			new Achievement(FillshapeGPG.achievement_traveller_6, AchievementType.Level, 6001),
			new Achievement(FillshapeGPG.achievement_traveller_7, AchievementType.Level, 7001),
			new Achievement(FillshapeGPG.achievement_traveller_8, AchievementType.Level, 8001),
			new Achievement(FillshapeGPG.achievement_traveller_9, AchievementType.Level, 9001),
			// Blitz: wins in a row.
			new Achievement(FillshapeGPG.achievement_winner, AchievementType.Blitz, 1),
			new Achievement(FillshapeGPG.achievement_winner_2, AchievementType.Blitz, 2),
			new Achievement(FillshapeGPG.achievement_winner_3, AchievementType.Blitz, 3),
			new Achievement(FillshapeGPG.achievement_winner_4, AchievementType.Blitz, 4),
			new Achievement(FillshapeGPG.achievement_winner_5, AchievementType.Blitz, 5),
			new Achievement(FillshapeGPG.achievement_unbeatable, AchievementType.Blitz, 10),
			new Achievement(FillshapeGPG.achievement_unbeatable_2, AchievementType.Blitz, 15),
			new Achievement(FillshapeGPG.achievement_unbeatable_3, AchievementType.Blitz, 20),
			new Achievement(FillshapeGPG.achievement_successful_day_1, AchievementType.Blitz, 25),
			new Achievement(FillshapeGPG.achievement_successful_day_2, AchievementType.Blitz, 30),
			new Achievement(FillshapeGPG.achievement_successful_day_3, AchievementType.Blitz, 40),
			// Legue: blitz wins, the wins each league needs.
			new Achievement(FillshapeGPG.achievement_league_1, AchievementType.Legue, 0),
			new Achievement(FillshapeGPG.achievement_league_2, AchievementType.Legue, 10),
			new Achievement(FillshapeGPG.achievement_league_3, AchievementType.Legue, 20),
			new Achievement(FillshapeGPG.achievement_league_4, AchievementType.Legue, 30),
			new Achievement(FillshapeGPG.achievement_league_5, AchievementType.Legue, 40),
			new Achievement(FillshapeGPG.achievement_league_6, AchievementType.Legue, 50),
			new Achievement(FillshapeGPG.achievement_league_7, AchievementType.Legue, 60),
			new Achievement(FillshapeGPG.achievement_league_8, AchievementType.Legue, 70),
			new Achievement(FillshapeGPG.achievement_league_9, AchievementType.Legue, 80),
			new Achievement(FillshapeGPG.achievement_league_10, AchievementType.Legue, 90),
			new Achievement(FillshapeGPG.achievement_league_11, AchievementType.Legue, 100),
			new Achievement(FillshapeGPG.achievement_league_12, AchievementType.Legue, 110),
			new Achievement(FillshapeGPG.achievement_league_13, AchievementType.Legue, 120),
			new Achievement(FillshapeGPG.achievement_league_14, AchievementType.Legue, 130),
			new Achievement(FillshapeGPG.achievement_league_15, AchievementType.Legue, 140),
			new Achievement(FillshapeGPG.achievement_league_16, AchievementType.Legue, 150),
			new Achievement(FillshapeGPG.achievement_league_17, AchievementType.Legue, 160),
			new Achievement(FillshapeGPG.achievement_league_18, AchievementType.Legue, 170),
			new Achievement(FillshapeGPG.achievement_league_19, AchievementType.Legue, 180),
			new Achievement(FillshapeGPG.achievement_champion, AchievementType.Tournament, 1),
			new Achievement(FillshapeGPG.achievement_hero_of_the_day, AchievementType.Tournament, 1),
			new Achievement(FillshapeGPG.achievement_reporter, AchievementType.Share, 1),
			new Achievement(FillshapeGPG.achievement_reporter_2, AchievementType.Share, 10)
		};

		public static void SetProgress(AchievementType type, int value)
		{
			// Only the highest value is kept: with progress 5, a call with 3 stores 5 again,
			// though Check still runs.
			Store(type, Mathf.Max(value, GetProgress(type)));
		}

		public static void AddProgress(AchievementType type, int value)
		{
			// The stored value is raised by value, so a negative value lowers it.
			Store(type, GetProgress(type) + value);
		}

		// A lost blitz ends the run of wins.
		public static void SetFailed(AchievementType type)
		{
			// Only the progress goes back to zero; items that are already completed stay
			// completed, because Check never clears a flag.
			Store(type, 0);
		}

		public static bool Completed(string id)
		{
			// The first item with a matching id decides, and an unknown id gives false.
			for (int i = 0; i < Items.Length; i++)
				if (Items[i].Id == id)
					return Items[i].Completed;

			return false;
		}

		/// <summary>
		/// Takes in what the platform holds as completed; a local completion is never undone.
		/// </summary>
		public static void LoadAchievements()
		{
			// A signed-out user only has the local flags recounted.
			if (!Social.localUser.authenticated)
			{
				Count();
				return;
			}

			// The callback runs later; the loop below checks every platform achievement against
			// every item.
			Social.LoadAchievements(achievements => {
				for (int i = 0; i < achievements.Length; i++)
					for (int j = 0; j < Items.Length; j++)
						if (achievements[i].completed && Items[j].Id == achievements[i].id)
							Items[j].Completed = true;

				// The Completed setter does not save, so the merged flags are saved here after the
				// count.
				Count();
				PlayerPrefs.Save();
			});
		}

		static int GetProgress(AchievementType type)
		{
			// A type that was never stored reads as 0.
			return PlayerPrefs.GetInt("ap_" + type, 0);
		}

		static void Store(AchievementType type, int value)
		{
			// The value must be written before Check, because Check reads progress back from
			// PlayerPrefs.
			PlayerPrefs.SetInt("ap_" + type, value);
			Check(type);
		}

		static void Check(AchievementType type)
		{
			int progress = GetProgress(type);

			for (int i = 0; i < Items.Length; i++)
			{
				Achievement item = Items[i];

				// For example, Blitz progress 12 completes winner through winner_5 and unbeatable
				// (target 10) but not unbeatable_2 (15). A Legue item with target 0 completes on
				// the first Store of that type with any value of 0 or more.
				if (item.Type == type && !item.Completed && progress >= item.Target)
				{
					// The flag is set whatever the report's outcome; the callback only logs
					// success, so a failed report is not sent again from here.
					item.Completed = true;
					// ReportProgress takes a percentage, so 100 means done. Because item is
					// declared inside the loop body, each lambda logs its own id.
					Social.ReportProgress(item.Id, 100, success => Debug.Log("#Social achievement " + item.Id + ": " + success));
				}
			}

			// The count is updated and saved even when no new item completed.
			Count();
			PlayerPrefs.Save();
		}

		internal static void Count()
		{
			int count = 0;

			for (int i = 0; i < Items.Length; i++)
				if (Items[i].Completed)
					count++;

			// Internal so that ResetAchievement can recount after clearing a flag.
			Engine.User.Achivements = count;
		}
	}

	public class Achievement
	{
		public readonly string Id;
		public readonly AchievementType Type;
		public readonly int Target;

		public Achievement(string id, AchievementType type, int target)
		{
			Id = id;
			Type = type;
			Target = target;
		}

		public bool Completed
		{
			// A key that was never set reads 0, meaning not completed.
			get { return PlayerPrefs.GetInt("ac_" + Id, 0) != 0; }
			// Nothing is saved here; Check and LoadAchievements call PlayerPrefs.Save after
			// setting flags.
			set { PlayerPrefs.SetInt("ac_" + Id, value ? 1 : 0); }
		}

		public void ResetAchievement()
		{
			// Stored progress is left unchanged, so the next Store of this type with enough
			// progress completes the item again.
			Completed = false;
			Achievements.Count();
		}
	}
}
