/*
 * List row for an editor level that refreshes its labels when the level's change counter moves and
 * opens the level viewer on click.
 */
using System;
using UnityEngine;

public class EditorLevelItem : MonoBehaviour
{

    public const string ICO_FILE = "file";
    public const string ICO_DEFAULT_FILE = "defaultfile";

    public UISprite Icon;
    public UILabel Name;
	public UILabel Stars;
	public UILabel Complexity;
    
    public UIToggle Selected;
	public LevelData Level;
    
    /// <summary>
    /// Starts at -1, so the first Update with a level refreshes the row as long as Level.Change is
    /// not -1.
    /// </summary>
    private int _change = -1;
    

    public void Update()
	{
		if (Level != null && Level.Change != _change)
		{
			_change = Level.Change;
			Name.text = Level.Name.ToUpper();
			// Averages are shown scaled by 10 and rounded, as in the viewer.
			Stars.text = (Level.AverageStars*10f).ToString("0");
			Complexity.text = (Level.AverageComplexity*10f).ToString("0");
			// Levels marked ToBuild use the default-file icon.
			Icon.spriteName = Level.ToBuild ? ICO_DEFAULT_FILE : ICO_FILE;
		}
	}
    
    public void OnClick()
    {
        // The viewer reads LevelData.Selected when it shows, so this must be set before the window
        // opens.
        LevelData.Selected = Level;
        UI.ShowWindow("EditorLevelViewer", true);
    }

    public void OnSelected()
    {
        EditorScreen.Instance.OnSelected();
    }
}
