using UnityEngine;

namespace GameData
{
	/// <summary>
	/// A prize a UTC day for a run of up to ten consecutive days. Stores the day of the last
	/// collection ("dbd", days since 1970-01-01) and its count in the run ("dbc").
	/// </summary>
	public static class DailyBonus
	{
		public static bool IsReady;
		public static int CountDay;

		public static void Load()
		{
			// A tournament a day, so its id is today's number.
			int today = Tournament.Id;
			int last = PlayerPrefs.GetInt("dbd", -1);
			int count = PlayerPrefs.GetInt("dbc", 0);

			IsReady = last != today;

			if (!IsReady)
				CountDay = count;
			else if (last == today - 1 && count < 10)
				CountDay = count + 1;
			else
				CountDay = 1;
		}

		public static int Prize(int day)
		{
			return day * 10;
		}

		public static void Collect()
		{
			if (!IsReady)
				return;

			IsReady = false;
			Engine.Fish.Value += Prize(CountDay);

			// Days 5 and 10 bring the next character of the daily run.
			if (CountDay == 5 || CountDay == 10)
			{
				for (int i = 0; i < Avatars.items.Length; i++)
				{
					if (Avatars.items[i].Quest.DailyBonus && !Avatars.items[i].Access)
					{
						Avatars.items[i].Access = true;
						break;
					}
				}
			}

			PlayerPrefs.SetInt("dbd", Tournament.Id);
			PlayerPrefs.SetInt("dbc", CountDay);
			PlayerPrefs.Save();
		}
	}
}
