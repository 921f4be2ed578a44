using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The editor's folder and level lists. Marked levels stay marked while moving between folders,
/// so they can be moved into another one.
/// </summary>
public class EditorScreen : BaseScreen
{
    public static EditorScreen Instance;
    /// <summary>
    /// Null is the root.
    /// </summary>
    public static EditorFolder CurrentFolder;
    public static List<EditorFolder> Folders;

    public GameObjectPull FolderPull;
    public GameObjectPull LevelPull;
    public UIGrid FolderGrid;
    public UIGrid LevelGrid;
    public GameObject MoveButton;

    public SortToggleCtrl SortName;
    public SortToggleCtrl SortStars;
    public SortToggleCtrl SortComplexity;

    public NumberInput WidthInput;
    public NumberInput HeightInput;

    private readonly List<LevelData> _marked = new List<LevelData>();

    /// <summary>
    /// Folders and levels are read once, when the game starts.
    /// </summary>
    public override void Init()
    {
        Instance = this;
        CurrentFolder = null;
        LevelData.Selected = null;
        Folders = EditorFolder.Load();
        LevelData.Load();
    }

    public override void Show()
    {
        base.Show();
        Instance = this;
        ShowFolder(CurrentFolder);
    }

    /// <summary>
    /// Redraws the lists when the screen is open.
    /// </summary>
    public static void Refresh()
    {
        if (Instance != null && Instance.gameObject.activeInHierarchy)
            Instance.ShowFolder(CurrentFolder);
    }

    public void ShowFolder(EditorFolder folder)
    {
        CurrentFolder = folder == null || folder.Id == 0 ? null : folder;
        int id = CurrentFolder == null ? 0 : CurrentFolder.Id;

        FolderPull.HideAll();
        if (CurrentFolder != null)
            AddFolder(CurrentFolder.Parent, "..");
        foreach (var f in Folders)
        {
            if (f.Id != 0 && f.ParentId == id)
                AddFolder(f, null);
        }
        FolderGrid.Reposition();

        _marked.RemoveAll(l => !LevelData.All.Contains(l));
        MoveButton.SetActive(_marked.Count > 0);
        Sort();
    }

    private void AddFolder(EditorFolder folder, string name)
    {
        var item = FolderPull.Get().GetComponent<EditorFolderItem>();
        item.Folder = folder;
        item.UpdateInfo(name);
        item.SetActive(true);
    }

    /// <summary>
    /// Refills the level items in order; with no sort the stored order is kept.
    /// </summary>
    public void Sort()
    {
        var sort = SortToggleCtrl.CurrentSort;
        Comparison<LevelData> compare = null;
        if (sort == SortName)
            compare = (a, b) => string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase);
        if (sort == SortStars)
            compare = (a, b) => a.AverageStars.CompareTo(b.AverageStars);
        if (sort == SortComplexity)
            compare = (a, b) => a.AverageComplexity.CompareTo(b.AverageComplexity);

        var levels = LevelData.All.Where(l => l.EditorFolder == CurrentFolder);
        if (compare != null && sort.Value != 0)
            levels = levels.OrderBy(l => l, Comparer<LevelData>.Create((a, b) => sort.Value * compare(a, b)));

        // Items are filled while inactive, so their toggles' OnSelected skips them.
        LevelPull.HideAll();
        foreach (var level in levels)
        {
            var item = LevelPull.Get().GetComponent<EditorLevelItem>();
            item.Level = level;
            item.Selected.value = _marked.Contains(level);
            item.SetActive(true);
        }
        LevelGrid.Reposition();
    }

    public void OnSelected()
    {
        foreach (var obj in LevelPull.Items)
        {
            if (!obj.activeSelf)
                continue;
            var item = obj.GetComponent<EditorLevelItem>();
            _marked.Remove(item.Level);
            if (item.Selected.value)
                _marked.Add(item.Level);
        }
        MoveButton.SetActive(_marked.Count > 0);
    }

    public void MoveSelected()
    {
        foreach (var level in _marked)
        {
            level.EditorFolder = CurrentFolder;
            level.SaveEntry();
        }
        _marked.Clear();
        ShowFolder(CurrentFolder);
    }

    public void NewLevel()
    {
        LevelData.Selected = new LevelData(CurrentFolder);
        Battle.TargetWidth = LevelData.Selected.Width = WidthInput.Value;
        Battle.TargetHeight = LevelData.Selected.Height = HeightInput.Value;
        Battle.Type = GameType.EditorStageOne;
        UI.ShowScreen("GameScreen");
    }

    /// <summary>
    /// The folder list's new-folder button: the viewer opened with no folder saves a new one.
    /// </summary>
    public void NewFolder()
    {
        UI.ShowWindow<EditorFolderViewer>("EditorFolderViewer", true).FolderName.text = "NEW FOLDER";
    }
}
