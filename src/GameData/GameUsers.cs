/*
 * Defines the fixed set of player avatars, the rules that unlock each one, and the locally saved
 * player profile. An avatar is open through its quest's own rule, through a completed achievement,
 * or through an unlock flag stored in PlayerPrefs under avatar_ plus its id. User reads its
 * profile fields from PlayerPrefs in Load and writes them in Save. It resets the daily win count
 * whenever the stored day differs from today's UTC date.
 */
using UnityEngine;
using System;
using System.Globalization;

namespace GameData
{
	public class Avatars
	{
		/// <summary>
		/// Each entry's id equals its index in this array, which User.Avatar relies on. Avatars
		/// with a plain quest are open from the start, daily-bonus ones need the stored unlock
		/// flag, and achievement ones open once that achievement is completed.
		/// </summary>
		public static Avatar[] items = new Avatar[]{
			new Avatar(0, "lng_character_1"){Quest=new AvatarQuest()},
			new Avatar(1, "lng_character_2"){Quest=new AvatarQuest()},
			new Avatar (2, "lng_character_3") {Quest=new AvatarQuest ()},
			new Avatar (3, "lng_character_4") {Quest=new AvatarQuest ()},
			new Avatar (4, "lng_character_5") {Quest=new AvatarQuest (){DailyBonus=true}},
			new Avatar (5, "lng_character_6") {Quest=new AvatarQuest ()},
			new Avatar (6, "lng_character_7") {Quest=new AvatarQuest (){DailyBonus=true}},
			new Avatar (7, "lng_character_8") {Quest=new AvatarQuest (){DailyBonus=true}},
			new Avatar (8, "lng_character_9") {Quest=new AvatarQuest (){DailyBonus=true}},		
			new Avatar (9, "lng_character_10") {Quest=new AvatarQuest (){AchievementId="CgkI18Gi0dIVEAIQCg", AchievementKey="lng_achievement_1"}},	
			new Avatar (10, "lng_character_11") {Quest=new AvatarQuest (){AchievementId="CgkI18Gi0dIVEAIQDg", AchievementKey="lng_achievement_2"}},	
			new Avatar (11, "lng_character_12") {Quest=new AvatarQuest (){AchievementId="CgkI18Gi0dIVEAIQCw", AchievementKey="lng_achievement_3"}},	
			new Avatar (12, "lng_character_13") {Quest=new AvatarQuest (){AchievementId="CgkI18Gi0dIVEAIQDw", AchievementKey="lng_achievement_4"}},	
			new Avatar (13, "lng_character_14") {Quest=new AvatarQuest (){AchievementId="CgkI18Gi0dIVEAIQEA", AchievementKey="lng_achievement_5"}},	
			new Avatar (14, "lng_character_15") {Quest=new AvatarQuest (){AchievementId="CgkI18Gi0dIVEAIQEw", AchievementKey="lng_achievement_6"}},	
			new Avatar (15, "lng_character_16") {Quest=new AvatarQuest (){AchievementId="CgkI18Gi0dIVEAIQEg", AchievementKey="lng_achievement_7"}},	
			new Avatar (16, "lng_character_17") {Quest=new AvatarQuest (){AchievementId="CgkI18Gi0dIVEAIQEQ", AchievementKey="lng_achievement_8"}},
			new Avatar (17, "lng_character_18") {Quest=new AvatarQuest (){DailyBonus=true}},	
			new Avatar (18, "lng_character_19") {Quest=new AvatarQuest (){DailyBonus=true}},	
			new Avatar (19, "lng_character_20") {Quest=new AvatarQuest (){DailyBonus=true}},	
			new Avatar (20, "lng_character_21") {Quest=new AvatarQuest (){DailyBonus=true}},	
			new Avatar (21, "lng_character_22") {Quest=new AvatarQuest (){DailyBonus=true}},	
			new Avatar (22, "lng_character_23") {Quest=new AvatarQuest (){DailyBonus=true}},	
			new Avatar (23, "lng_character_24") {Quest=new AvatarQuest (){DailyBonus=true}},	
			new Avatar (24, "lng_character_25") {Quest=new AvatarQuest (){DailyBonus=true}},	
			new Avatar (25, "lng_character_26") {Quest=new AvatarQuest (){DailyBonus=true}},	
			new Avatar (26, "lng_character_27") {Quest=new AvatarQuest (){DailyBonus=true}},	
			new Avatar (27, "lng_character_28") {Quest=new AvatarQuest (){DailyBonus=true}}		
		};
	}

	public class Avatar
	{
		public AvatarQuest Quest;
		
		private readonly int _id;
		private readonly string _name;
		
		public Avatar(int id, string name)
		{
			_id = id;
			_name = name;
		}

		public int Id
		{ 
			get { return _id; }
		}

		public string Name
		{ 
			get { return Localization.Get(_name); }
		}

		public string Conditions
		{ 
			get { 
				// The daily bonus is checked first, so a quest with both reasons shows only the
				// daily text; a plain quest yields an empty string.
				if(Quest.DailyBonus)
					return Localization.Get("lng_user_daily");

				if(Quest.Achievement)
					return Localization.Get("lng_user_achievement") + " " + Localization.Get(Quest.AchievementKey);

				return string.Empty;
			}
		}

		public Texture2D Texture
		{
			// Icons are numbered from 1, so avatar 0 loads ico/ico_1.
			get { return ResolutionSwitchController.LoadTexture("ico/ico_" + (_id+1) ); }
		}
		
		public Texture2D ChipTexture
		{
			get { return ResolutionSwitchController.LoadTexture("chip/chip_" + (_id+1) ); }
		}

		public Texture2D DefaultChipTexture
		{
			get { return ResolutionSwitchController.LoadTexture("chip/chip_0" ); }
		}

		public bool Access
		{
			// Setting false clears only the stored flag; an avatar that is open through its quest
			// stays open.
			get { return Quest.Access || Quest.Completed || PlayerPrefs.GetInt ("avatar_" + _id, 0) != 0; }

			set{ PlayerPrefs.SetInt ("avatar_" + _id, value ? 1 : 0); }
		}
	}

	public class AvatarQuest 
	{
		public string AchievementId;
		public string AchievementKey;

		public bool FullVersion;
		
		public int FishPrice;
		public bool DailyBonus;

		public bool Achievement
		{
			get { return !String.IsNullOrEmpty(AchievementId); }
		}
		
		public bool Access
		{
			// True only for a quest with no achievement, no fish price and no daily bonus, and,
			// when FullVersion is set, only in a full build.
			get { return String.IsNullOrEmpty(AchievementId) && ((FullVersion && Engine.IsFull || !FullVersion) && FishPrice == 0 && !DailyBonus); }
		}

		public bool Completed
		{
			get { 
				// A quest without an achievement never counts as completed.
				if(!String.IsNullOrEmpty(AchievementId))
					return GameData.Achievements.Completed(AchievementId);

				return false;
			}
		}
	}
	
	public class User
	{
		private string _uid;

		public string Name;
		public int Wins;

		public int DailyWins;
		public DateTime Day;

		public int Lose;
		public int Achivements;
		private int _avatar;

		public int ResetCount;
		public int HelpCount;

        public string[] Friends = new string[0];

		public string UID
		{
			get
			{ 
                // Falls back to the device identifier until a social login supplies an id, so a
                // player without a login still has one.
                if(string.IsNullOrEmpty(_uid))
                {
                    return SystemInfo.deviceUniqueIdentifier;
                }

                return _uid;
			}

			set{
                _uid = value;
            }
		}
		
		public Avatar Avatar
		{ 
			// The saved number must lie within the table's 28 entries.
			get{ return Avatars.items[_avatar]; }
			// Stores only the id, relying on ids matching table positions.
			set{ _avatar = value.Id; }
		}

		public void Save()
		{
            PlayerPrefs.SetInt("pw", Wins);
            PlayerPrefs.SetInt("pl", Lose);
            PlayerPrefs.SetString("pn", Name);
            PlayerPrefs.SetInt("pa", _avatar);

            PlayerPrefs.SetInt("pdw", DailyWins);
            PlayerPrefs.SetInt("pl", Lose);

            PlayerPrefs.SetInt("ResetCount", ResetCount);
            PlayerPrefs.SetInt("HelpCount", HelpCount);

            // Stored in one fixed form, so a locale change can't make it unreadable.
            PlayerPrefs.SetString("pd", Day.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));

            PlayerPrefs.Save();
		}
		
		public void Load()
		{
			// Defaults give a new player avatar 0, the name Player and zero counts.
			_avatar = PlayerPrefs.GetInt("pa", 0);
            Name = PlayerPrefs.GetString("pn", "Player");
            Wins = PlayerPrefs.GetInt("pw", 0);

            DailyWins = PlayerPrefs.GetInt("pdw", 0);
            Lose = PlayerPrefs.GetInt("pl", 0);

            ResetCount = PlayerPrefs.GetInt("ResetCount", 0);
            HelpCount = PlayerPrefs.GetInt("HelpCount", 0);

			if(PlayerPrefs.HasKey("pd"))
            {
                // Older saves hold the device's own short date.
                if (!DateTime.TryParseExact(PlayerPrefs.GetString ("pd"), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out Day))
                    Day = DateTime.Parse(PlayerPrefs.GetString ("pd"));
            }
			else
                Day = DateTime.UtcNow;

            // A stored day other than today's UTC date starts a new day: DailyWins resets to 0 and
            // the profile is saved at once, so the reset persists even if no win follows.
            if(Day.Date != DateTime.UtcNow.Date)
            {
                Day = DateTime.UtcNow;
                DailyWins = 0;
                Save();
            }
		}

        public void AddWin()
        {
            Wins++;

            // Same rollover as in Load, repeated here because the date can change between Load and
            // a win.
            if (Day.Date != DateTime.UtcNow.Date)
            {
                Day = DateTime.UtcNow;
                DailyWins = 0;
            }

            // Counted after the rollover, so the first win of a new day leaves DailyWins at 1.
            DailyWins++;

            // Saves on every win, so the new counts are written right away.
            Save();
        }
	}
}
