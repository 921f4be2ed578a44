/*
 * Keeps the editor's folder tree as one JSON list in the "ef" player pref, and edits
 * EditorScreen.Folders, which EditorScreen.Init fills from Load. Save and Remove both rewrite the
 * whole list through SaveAll and then redraw the editor.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A folder of editor levels. Every folder is stored in one list under "ef"; Id 0 is the root.
/// </summary>
public class EditorFolder
{
    // -1 until the first Save gives the folder an id.
    public int Id = -1;
    public string Name;
    public int ParentId;

    public EditorFolder Parent
    {
        // A ParentId with no matching folder also gives null.
        get { return Id == 0 ? null : EditorScreen.Folders.Find(f => f.Id == ParentId); }
    }

    public static List<EditorFolder> Load()
    {
        var folders = new List<EditorFolder>();
        foreach (var hash in MiniJSON.jsonDecode(PlayerPrefs.GetString("ef", "[]")).ToArrayAs<Hashtable>())
            folders.Add(new EditorFolder { Id = hash.ToInt("Id"), Name = hash.ToStr("Name"), ParentId = hash.ToInt("ParentId") });

        // An empty or fresh store still gets a root with Id 0.
        if (!folders.Exists(f => f.Id == 0))
            folders.Insert(0, new EditorFolder { Id = 0, Name = "ROOT" });

        return folders;
    }

    public void Save()
    {
        // A new id is one past the largest, so ids 0, 1 and 4 give 5; Load's root keeps the list
        // non-empty for Max.
        if (Id < 0)
            Id = EditorScreen.Folders.Max(f => f.Id) + 1;

        SaveAll();
        EditorScreen.Refresh();
    }

    /// <summary>
    /// Levels and subfolders of a removed folder move up to its parent.
    /// </summary>
    public void Remove()
    {
        // Under the root the parent is null, which is how levels and CurrentFolder name the root.
        var parent = ParentId == 0 ? null : Parent;

        foreach (var level in LevelData.All)
        {
            if (level.EditorFolder == this)
            {
                level.EditorFolder = parent;
                level.SaveEntry();
            }
        }

        EditorScreen.Folders.Remove(this);
        foreach (var folder in EditorScreen.Folders)
        {
            // Direct subfolders take this folder's ParentId, so they move up one level.
            if (folder.ParentId == Id)
                folder.ParentId = ParentId;
        }

        if (EditorScreen.CurrentFolder == this)
            EditorScreen.CurrentFolder = parent;

        SaveAll();
        EditorScreen.Refresh();
    }

    private static void SaveAll()
    {
        var list = new ArrayList();
        foreach (var folder in EditorScreen.Folders)
        {
            var hash = new Hashtable();
            hash.Add("Id", folder.Id);
            hash.Add("Name", folder.Name);
            hash.Add("ParentId", folder.ParentId);
            list.Add(hash);
        }

        PlayerPrefs.SetString("ef", MiniJSON.jsonEncode(list));
        PlayerPrefs.Save();
    }
}
