/*
 * Builds the level catalogue from the Levels JSON resource and overlays player progress stored as
 * JSON in PlayerPrefs. Stages loads lazily: the first read loads the levels and then the saved
 * progress. Levels are chained by Next across stage boundaries into one play order. Saved progress
 * is keyed by GlobalId, so that id must stay stable for a level.
 */
using System.Collections;
using UnityEngine;

namespace GameData
{
	public class Game
	{
		/// <summary>
		/// Stars per stage index needed to open a stage: stage N opens at N times this total.
		/// </summary>
		public const int UNLOCK_STAGE_STARS = 15;
		
		/// <summary>
		/// Reading this loads the levels first if they are not loaded yet.
		/// </summary>
		public static int Stars
		{
			get
			{
				int result = 0;

				for(int i=0;i<Stages.Length;i++)
					result += Stages[i].Stars;

				return result;
			}
		}

		static Stage[] _stages;

		public static Stage[] Stages {
			
			get{
				// LoadLevels must run first: it fills _stages, so LoadPrefs then reads the loaded
				// stages instead of re-entering this getter.
				if(_stages == null){
					LoadLevels();
					LoadPrefs();
				}

				return _stages;
			}

			set{_stages = value;}
		}
		
		public static void LoadLevels()
		{
			TextAsset json = Resources.Load("Levels", typeof(TextAsset)) as TextAsset;

			Hashtable root = MiniJSON.jsonDecode(json.text) as Hashtable;
			Hashtable[] jsonStages = root["Stages"].ToArrayAs<Hashtable>();

			Stages = new Stage[jsonStages.Length];

			for (int i = 0; i < Stages.Length; i++) {

				Hashtable[] jsonLevels = jsonStages[i]["Levels"].ToArrayAs<Hashtable>();

				Stages[i] = new Stage();
				Stages[i].Name = jsonStages[i].ToStr("Name", "Stage");
				Stages[i].Levels = new Level[jsonLevels.Length];

				for (int j = 0; j < Stages[i].Levels.Length; j++) {
	
					Stages[i].Levels[j] = new Level(jsonLevels[j]);
					// Stage index times 1000 plus the level's own Id, e.g. stage 2 with Id 7 gives
					// 2007; keys stay distinct only while Ids within a stage are below 1000.
					Stages[i].Levels[j].GlobalId = i*1000 + Stages[i].Levels[j].Id;
					Stages[i].Levels[j].StageIndex = i;
				
					if(j > 0)
						Stages[i].Levels[j-1].Next = Stages[i].Levels[j];
				}

				// The last level of the previous stage points to this stage's first level.
				if( i > 0 && Stages[i].Levels.Length > 0)
					Stages[i-1].Levels[Stages[i-1].Levels.Length-1].Next = Stages[i].Levels[0];
			}
		}

		public static Hashtable GetLevels()
		{
			Hashtable root = new Hashtable();
			ArrayList jsonStages = new ArrayList();

			for (int i = 0; i < Stages.Length; i++) {
				jsonStages.Add(Stages[i].ToHashtable());
			}

			root.Add("Stages", jsonStages);

			return root;
		}

		public static void LoadPrefs()
		{
			// A missing key decodes to an empty object, so the lookups below find no stored entry.
			Hashtable root = MiniJSON.jsonDecode (PlayerPrefs.GetString ("lp", "{}")) as Hashtable;
			
			for (int i = 0; i < Stages.Length; i++) {
				
				for (int j = 0; j < Stages[i].Levels.Length; j++) {
					
					Level level = Stages[i].Levels[j];
					level.SetPrefs(root[level.GlobalId.ToString()] as Hashtable);  
				}
			}
		}

		/// <summary>
		/// Hashtable.Add throws if two levels share a GlobalId.
		/// </summary>
		public static Hashtable GetPrefs()
		{
			Hashtable root = new Hashtable();

			for (int i = 0; i < Stages.Length; i++) {
				
				for (int j = 0; j < Stages[i].Levels.Length; j++) {
					
					Level level = Stages[i].Levels[j];
					root.Add(level.GlobalId.ToString(), level.GetPrefs());
				}
			}

			return root;
		}

		public static void SavePrefs()
		{
			PlayerPrefs.SetString ("lp", MiniJsonExtensions.toJson (GetPrefs()));
			PlayerPrefs.Save ();
		}
	}
	
	public class Stage
	{
		public string Name;
		public Level[] Levels;

		public int Stars
		{
			get{
				int result = 0;

				for(int i=0;i<Levels.Length;i++)
					if(Levels[i].Star)
						result++;

				return result;
			}
		}

		public Hashtable ToHashtable()
		{
			Hashtable root = new Hashtable();
			root.Add("Name", Name);
			root.Add("Levels", GetLevelsList());
			return root;
		}

		private ArrayList GetLevelsList()
		{
			ArrayList levels = new ArrayList();
			
			for (int i = 0; i < Levels.Length; i++) {
				levels.Add(Levels[i].ToHashtable());
			}

			return levels;
		}
	}

	public class Level
	{
		public Level Next;
		public int StageIndex;
		public int GlobalId;

		public int Id;
		public bool Star;
		public int Steps;
		public int BestSteps;
		public int Width;
		public int Height;
		public int[] Types;
		public int[] Path;

		public Level() { }

		public Level(Hashtable data)
		{
			Set(data);
		}

		public void Set(Hashtable hash)
		{
			Id = hash.ToInt("Id", 0);
			Width = hash.ToInt("Width", 3);
			Height = hash.ToInt("Height", 3);
			Path = hash["Path"].ToIntArray();
			Types = hash["Types"].ToIntArray();
		}
		
		public Hashtable ToHashtable()
		{
			Hashtable hash = new Hashtable();

			hash.Add("Id", Id);
			hash.Add("Width", Width);
			hash.Add("Height", Height);
			hash.Add("Path", Path);
			hash.Add("Types", Types);

			return hash;
		}

		public void SetPrefs(Hashtable hash)
		{
			// Merges rather than replaces: a star already held in memory is kept even if the
			// stored entry lacks it.
			Star = hash.ToInt("Star", 0) != 0 || Star;

			// Keeps the lower step count and treats 0 as unset: with Steps 0 and a stored 12,
			// Steps becomes 12; with Steps 12 and a stored 9, it becomes 9.
			if(Steps == 0 || hash.ToInt("Steps", 0) < Steps)
				Steps = hash.ToInt("Steps", 0);

			if(BestSteps == 0 || hash.ToInt("BestSteps", 0) < BestSteps)
				BestSteps = hash.ToInt("BestSteps", 0);
		}

		public Hashtable GetPrefs()
		{
			Hashtable hash = new Hashtable();

			hash.Add("Star", Star ? 1 : 0);
			hash.Add("Steps", Steps);
			hash.Add("BestSteps", BestSteps);

			return hash;
		}
	}
}
