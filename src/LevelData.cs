/*
 * Keeps the editor's levels in PlayerPrefs as JSON: one list of entries, plus a board and a rating
 * table for each level. Load rebuilds All from the entry list and reads each level's ratings,
 * while boards are only read when LoadLevel is called. SaveLevel and SavePrefs write their own key
 * and then rewrite the whole entry list through SaveEntry. Loading a board, loading ratings and
 * saving an entry each take a new Change value from the shared counter.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One editor level. The entries of all levels are stored under "el", each board under
/// "el_" + Id and its ratings under "er_" + Id (player UID -> stars and complexity in tenths).
/// </summary>
public class LevelData
{
    /// <summary>
    /// The level being edited or viewed; null outside the editor.
    /// </summary>
    public static LevelData Selected;

    /// <summary>
    /// Load must fill this list before any LevelData is built, because the constructor reads it.
    /// </summary>
    public static List<LevelData> All;

    // Change takes its values from one counter, so no two levels share one and a reused list
    // item always redraws.
    private static int _changes;

    public int Id;
    public string Name;
    public bool ToBuild;
    public EditorFolder EditorFolder;
    public int Change;

    public int Width;
    public int Height;
    public int[] Types;
    public int[] Path;
    public bool LevelLoaded;

    public float YourStars;
    public float YourComplexity;
    public float AverageStars;
    public float AverageComplexity;

    /// <summary>
    /// Id 0 takes the next free id.
    /// </summary>
    public LevelData(EditorFolder folder, int id = 0)
    {
        // With ids 1, 4 and 7 a new level gets 8, and an empty list gives 1; a removed id is
        // reused only if it was the highest.
        Id = id != 0 ? id : All.Count == 0 ? 1 : All.Max(l => l.Id) + 1;
        Name = "LEVEL " + Id;
        EditorFolder = folder;
    }

    public GameData.Level Level
    {
        get { return new GameData.Level { Id = Id, Width = Width, Height = Height, Types = Types, Path = Path }; }
    }

    public static void Load()
    {
        All = new List<LevelData>();
        foreach (var hash in MiniJSON.jsonDecode(PlayerPrefs.GetString("el", "[]")).ToArrayAs<Hashtable>())
        {
            int folder = hash.ToInt("Folder");
            // A folder of 0 means none: Find returns null. The f.Id != 0 test keeps that 0 from
            // matching a folder with id 0. A missing stored Id reads 0 and takes the next free id.
            var level = new LevelData(EditorScreen.Folders.Find(f => f.Id != 0 && f.Id == folder), hash.ToInt("Id"));
            level.Name = hash.ToStr("Name");
            level.ToBuild = hash.ToInt("ToBuild") != 0;
            level.Width = hash.ToInt("Width");
            level.Height = hash.ToInt("Height");
            // Only ratings are read here; the board stays unloaded, with LevelLoaded false, until
            // LoadLevel runs.
            level.LoadPrefs();
            All.Add(level);
        }
    }

    public void LoadLevel()
    {
        var hash = MiniJSON.jsonDecode(PlayerPrefs.GetString("el_" + Id, "{}")) as Hashtable;
        // With no saved board, Types, Path and LevelLoaded keep their current values; Path is only
        // read when Types is present.
        if (hash.ContainsKey("Types"))
        {
            Types = hash["Types"].ToIntArray();
            Path = hash["Path"].ToIntArray();
            LevelLoaded = true;
        }
        // Change is bumped even when nothing was loaded.
        Change = ++_changes;
    }

    public void SaveLevel()
    {
        var hash = new Hashtable();
        hash.Add("Types", Types);
        hash.Add("Path", Path);
        PlayerPrefs.SetString("el_" + Id, MiniJsonExtensions.toJson(hash));
        LevelLoaded = true;
        SaveEntry();
    }

    public void LoadPrefs()
    {
        var ratings = Ratings();
        // Without a rating from this user the lookup is null and ToInt gives 0. Values are kept in
        // tenths, so 35 becomes 3.5.
        var your = ratings[Engine.User.UID] as Hashtable;
        YourStars = your.ToInt("Stars") / 10f;
        YourComplexity = your.ToInt("Complexity") / 10f;

        float stars = 0, complexity = 0;
        foreach (Hashtable rating in ratings.Values)
        {
            stars += rating.ToInt("Stars") / 10f;
            complexity += rating.ToInt("Complexity") / 10f;
        }
        // For example, ratings of 4.0 and 3.0 average 3.5; with no ratings the averages are 0
        // instead of 0 divided by 0.
        AverageStars = ratings.Count == 0 ? 0 : stars / ratings.Count;
        AverageComplexity = ratings.Count == 0 ? 0 : complexity / ratings.Count;
        Change = ++_changes;
    }

    public void SavePrefs()
    {
        var your = new Hashtable();
        // Rounded to tenths, so 3.46 is stored as 35.
        your.Add("Stars", Mathf.RoundToInt(YourStars * 10));
        your.Add("Complexity", Mathf.RoundToInt(YourComplexity * 10));

        var ratings = Ratings();
        // Only this user's rating is replaced; the others are written back unchanged.
        ratings[Engine.User.UID] = your;
        PlayerPrefs.SetString("er_" + Id, MiniJsonExtensions.toJson(ratings));

        SaveEntry();
        // Reloading brings the new rating into the averages.
        LoadPrefs();
    }

    public void CloneLevel()
    {
        var copy = new LevelData(EditorFolder);
        copy.Name = Name;
        copy.ToBuild = ToBuild;
        copy.Width = Width;
        copy.Height = Height;
        // The copy shares the same array instances, so changing an element in place changes both
        // levels.
        copy.Types = Types;
        copy.Path = Path;
        // SaveLevel writes the copy's board and, through SaveEntry, adds the copy to All.
        copy.SaveLevel();
        EditorScreen.Refresh();
    }

    public void Remove()
    {
        All.Remove(this);
        // Board and ratings are deleted, then SaveList rewrites the entries without this level.
        PlayerPrefs.DeleteKey("el_" + Id);
        PlayerPrefs.DeleteKey("er_" + Id);
        SaveList();
        Selected = null;
        EditorScreen.Refresh();
    }

    /// <summary>
    /// Stores this level's entry with the others; a new level joins the list here.
    /// </summary>
    public void SaveEntry()
    {
        // Contains compares references, since LevelData does not override Equals.
        if (!All.Contains(this))
            All.Add(this);

        SaveList();
        Change = ++_changes;
    }

    private static void SaveList()
    {
        var list = new ArrayList();
        foreach (var level in All)
        {
            var hash = new Hashtable();
            hash.Add("Id", level.Id);
            hash.Add("Name", level.Name);
            hash.Add("Folder", level.EditorFolder == null ? 0 : level.EditorFolder.Id);
            hash.Add("ToBuild", level.ToBuild ? 1 : 0);
            hash.Add("Width", level.Width);
            hash.Add("Height", level.Height);
            list.Add(hash);
        }

        PlayerPrefs.SetString("el", MiniJSON.jsonEncode(list));
        PlayerPrefs.Save();
    }

    private Hashtable Ratings()
    {
        // A level without ratings reads "{}", which gives an empty table.
        return MiniJSON.jsonDecode(PlayerPrefs.GetString("er_" + Id, "{}")) as Hashtable;
    }
}
