/*
 * Window showing one editor level's details and the user's own ratings, with buttons to play,
 * clone, remove or save. Update rewrites everything whenever the level's change counter differs
 * from the cached one. Editing a rating swaps the Load button for Save, and cancel either throws
 * the edits away or closes the window.
 */
using UnityEngine;

public class EditorLevelViewer : BaseWindow
{
    public UILabel LevelName;
    public UILabel Stars;
    public UILabel Complexity;
    public NumberInput Ustars;
    public NumberInput Ucomplexity;
    public UILabel Size;
    public UILabel Path;
    public GameObject SaveButton;
    public UIButton LoadButton;
    public UIButton CloneButton;
	public GameObject ReversePlayer;
    public UIToggle ToBuild;
    
    private int _change = -1;

    public override void Show()
    {
        base.Show();
        // Resetting the cache makes the next Update fill every field for the newly selected level.
        _change = -1;
        LoadButton.SetActive(true);
        // Load and clone stay disabled until Update sees the level loaded.
        LoadButton.isEnabled = false;
        CloneButton.isEnabled = false;
        SaveButton.SetActive(false);
        Ustars.OnChange = OnUiChange;
        Ucomplexity.OnChange = OnUiChange;

        if (!LevelData.Selected.LevelLoaded)
            LevelData.Selected.LoadLevel();

        LevelData.Selected.LoadPrefs();
    }

    public override void Hide()
    {
        base.Hide();
    }

    public void Update()
    {
        if (LevelData.Selected.Change != _change)
        {
            LevelName.text = LevelData.Selected.Name;
            LoadButton.isEnabled = LevelData.Selected.LevelLoaded;
            CloneButton.isEnabled = LevelData.Selected.LevelLoaded;
            LoadButton.SetActive(true);
            SaveButton.SetActive(false);
            Stars.text = (LevelData.Selected.AverageStars*10).ToString("0.0");
            Complexity.text = (LevelData.Selected.AverageComplexity*10).ToString("0.0");
            // Ratings are edited as whole tenths and truncated, so 0.35 shows as 3 and saves back
            // as 0.3.
            Ustars.Value = (int)(LevelData.Selected.YourStars * 10);
            Ustars.OnEnable();
            Ucomplexity.Value = (int)(LevelData.Selected.YourComplexity * 10);
            Ucomplexity.OnEnable();
            Size.text = "SIZE: " + LevelData.Selected.Width + " x " + LevelData.Selected.Height;

            // Builds the path from the innermost folder outward, so folder B inside A reads "A /
            // B". A folder with an empty name adds no segment.
            var f = LevelData.Selected.EditorFolder;
            if (f != null)
            {
                var path = string.Empty;
                while (f != null)
                {
                    if (string.IsNullOrEmpty(path))
                        path = f.Name;
                    else
                        path = f.Name + " / " + path;
                    f = f.Parent;
                }
                Path.text = path;
            }
            else
            {
                Path.text = "ROOT";
            }
	        
            ToBuild.value = LevelData.Selected.ToBuild;
            // Set only after the inputs are written, so OnUiChange ignores any change raised while
            // they are being filled.
            _change = LevelData.Selected.Change;

        }
    }

    public void OnUiChange()
    {
        if (_change != LevelData.Selected.Change)
        {
            return;
        }

        // A user edit hides Load and shows Save until cancel or a refresh.
        LoadButton.SetActive(false);
        SaveButton.SetActive(true);

    }

    public void OnCancel()
    {
        if (SaveButton.activeSelf)
        {
            // Forcing a refresh rewrites the fields from the level data, which drops the edits and
            // brings Load back.
            _change = -1;
        }
        else
        {
            this.Hide();
        }

    }

    public void StartLevel()
    {
        Battle.Type = GameType.EditorStageFour;
        UI.ShowScreen("GameScreen");
        this.Hide();
    }

    public void SavePrefs()
    {
        LevelData.Selected.YourStars = Ustars.Value/10f;
        LevelData.Selected.YourComplexity = Ucomplexity.Value/10f;
        LevelData.Selected.Name = LevelName.text;
        LevelData.Selected.ToBuild = ToBuild.value;
        LevelData.Selected.SavePrefs();
    }

    public void CloneLevel()
    {
        LevelData.Selected.CloneLevel();
        this.Hide();
    }

    public void RemoveLevel()
    {
        LevelData.Selected.Remove();
        this.Hide();
        // A level removed during play returns to the editor screen.
        if (UI.CurrentScreen.Name == "GameScreen")
            UI.ShowScreen("EditorScreen");
    }
}
