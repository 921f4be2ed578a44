/*
 * Tests the level editor end to end: folders made, renamed, opened and deleted, levels painted,
 * recorded, played, rated, cloned, removed, sorted and moved, and all of it read back after a
 * restart. The helpers work on the editor's pooled lists: Shown picks the first active item whose
 * component matches, and Paint taps a cell then sends a pick message to the game screen's
 * BattleInput. Battle.EditorNextStage moves a new level through the editor stages, and checks
 * along the way answer with a notification whose text Note reads.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EditorTests : GameTest
{
    static T Shown<T>(GameObjectPull pull, System.Func<T, bool> match) where T : Component
    {
        // First throws when no shown item matches, which fails the test.
        return pull.Items.Where(i => i.activeSelf).Select(i => i.GetComponent<T>()).First(match);
    }

    static EditorFolderItem Folder(string name)
    {
        // The name match ignores case, so Folder("MAPS") finds the folder saved as Maps.
        return Shown<EditorFolderItem>(EditorScreen.Instance.FolderPull, i => string.Equals(i.Name.text, name, System.StringComparison.OrdinalIgnoreCase));
    }

    static EditorLevelViewer OpenLevel(LevelData level)
    {
        Shown<EditorLevelItem>(EditorScreen.Instance.LevelPull, i => i.Level == level).OnClick();
        SceneBuilder.Run(0.1f);
        // Single fails unless exactly one viewer window is open.
        return UI.Windows.OfType<EditorLevelViewer>().Single();
    }

    static void Paint(int x, int y, string pick)
    {
        Assert.True(SceneBuilder.Tap(x, y));
        // The pick message sent after the tap sets what the tapped cell becomes, as the boards
        // built below show.
        SceneBuilder.Find("UI/GameScreen/BattleInput").SendMessage(pick);
    }

    [Fact]
    public void FolderAndLevelAreMadePlayedRatedClonedRemovedAndKept()
    {
        StartGame();
        UI.ShowScreen("EditorScreen");
        EditorScreen.Instance.NewFolder();
        var folderViewer = SceneBuilder.Find("UI/EditorFolderViewer").GetComponent<EditorFolderViewer>();
        folderViewer.FolderName.text = "Maps";
        folderViewer.SaveFolder();
        var item = Folder("MAPS");
        // A press held for a second opens the folder for editing, with its delete button shown,
        // where a click opens the folder itself.
        item.OnPress(true);
        SceneBuilder.Run(1);
        item.OnPress(false);
        Assert.Same(item.Folder, folderViewer.Folder);
        Assert.True(folderViewer.DeleteButton.activeSelf);
        folderViewer.FolderName.text = "Bridges";
        folderViewer.SaveFolder();
        Assert.Equal("Bridges", item.Folder.Name);
        Folder("BRIDGES").OnClick();
        Assert.Equal("Bridges", EditorScreen.CurrentFolder.Name);
        // ".." leads back to the root, where CurrentFolder is null.
        Folder("..").OnClick();
        Assert.Null(EditorScreen.CurrentFolder);
        Folder("BRIDGES").OnClick();

        EditorScreen.Instance.NewLevel();
        var battle = Battle.Instance;
        // Moving on from an empty board is refused with a notification and stays in stage one.
        battle.EditorNextStage();
        Assert.Equal(GameType.EditorStageOne, Battle.Type);
        Assert.Equal("Я потерялся :(", UI.Windows.OfType<Notification>().Single().Description.text);
        // Worked build on a 5 by 5 board: an orange column at x=2 and a tower at (1,2). In stage
        // two, two taps on the tower record two help turns; two more stages reach stage four,
        // where the level is loaded, saved under "el_" plus its id, and still unsolved.
        for (int y = 0; y < 5; y++)
            Paint(2, y, "OnSelectOrange");
        Paint(1, 2, "OnSelectTower");
        battle.EditorNextStage();
        SceneBuilder.Run(0.1f);
        Assert.True(SceneBuilder.Tap(1, 2) && SceneBuilder.Tap(1, 2));
        Assert.Equal(2, battle.TowerHelp.Count);
        battle.EditorNextStage();
        battle.EditorNextStage();
        var level = LevelData.Selected;
        Assert.Equal(GameType.EditorStageFour, Battle.Type);
        Assert.True(level.LevelLoaded && PlayerPrefs.HasKey("el_" + level.Id));
        var board = SceneBuilder.Board();
        Assert.True(battle.CheckVictory() < 0);

        SceneBuilder.Run(0.1f);
        // Playing the two recorded turns solves the board, and the level viewer opens within 10 s.
        for (int i = 0; i < 2; i++)
        {
            Assert.True(RunUntil(() => !Battle.IsLocked) && SceneBuilder.Tap(1, 2));
        }
        Assert.True(RunUntil(() => UI.Windows.OfType<EditorLevelViewer>().Any(), 10));
        var viewer = UI.Windows.OfType<EditorLevelViewer>().Single();
        SceneBuilder.Run(0.1f);
        Assert.Equal("ROOT / Bridges", viewer.Path.text);
        Assert.Equal("SIZE: 5 x 5", viewer.Size.text);
        Assert.True(viewer.LoadButton.isEnabled);
        // Seven star steps and one complexity step: the viewer shows 7.0, the list shows 7, and
        // after the restart AverageStars reads 0.7 and YourComplexity 0.1, so one step is 0.1
        // stored.
        for (int i = 0; i < 7; i++)
            viewer.Ustars.Increase();
        viewer.Ucomplexity.Increase();
        viewer.LevelName.text = "Cross";
        viewer.ToBuild.value = true;
        viewer.SavePrefs();
        SceneBuilder.Run(0.1f);
        Assert.Equal("7.0", viewer.Stars.text);
        viewer.CloneLevel();

        UI.ShowScreen("EditorScreen");
        SceneBuilder.Run(0.1f);
        Assert.Equal("7", Shown<EditorLevelItem>(EditorScreen.Instance.LevelPull, i => i.Level == level).Stars.text);
        // The clone gets a new id but the same folder, size and board; removing it deletes its
        // key, returns to the editor screen and clears the selection.
        var clone = LevelData.All.Single(l => l != level);
        Assert.NotEqual(level.Id, clone.Id);
        Assert.Equal(new object[] { level.EditorFolder, 5, 5 }, new object[] { clone.EditorFolder, clone.Width, clone.Height });
        var cloneViewer = OpenLevel(clone);
        cloneViewer.StartLevel();
        Assert.Equal(board, SceneBuilder.Board());
        cloneViewer.RemoveLevel();
        Assert.Equal("EditorScreen", UI.CurrentScreen.Name);
        Assert.False(PlayerPrefs.HasKey("el_" + clone.Id));
        Assert.Null(LevelData.Selected);

        // After the restart the one kept level must carry its name, build flag, folder, ratings
        // and board.
        StartGame();
        level = LevelData.All.Single();
        Assert.Equal(new object[] { "Cross", true, "Bridges", 0.7f, 0.1f },
            new object[] { level.Name, level.ToBuild, level.EditorFolder.Name, level.AverageStars, level.YourComplexity });
        UI.ShowScreen("EditorScreen");
        Folder("BRIDGES").OnClick();
        OpenLevel(level).StartLevel();
        Assert.Equal(board, SceneBuilder.Board());
    }

    static string Note()
    {
        return UI.Windows.OfType<Notification>().Single().Description.text;
    }

    [Fact]
    public void TowersNeedRoomAroundThemXNeedsYAndUndoAfterResetDropsTheLastRecordedTurn()
    {
        StartGame();
        UI.ShowScreen("EditorScreen");
        EditorScreen.Instance.NewLevel();
        // A tower in the corner has no room around it: it is refused with a note and the cell
        // stays a plain Box.
        Paint(0, 0, "OnSelectTower");
        Assert.Equal("Низя так!", Note());
        Assert.IsType<Box>(Battle.Instance.Boxes[0, 0]);
        SceneBuilder.Tap(0, 0);
        // A cross turns two rings, so one box from the edge is too near.
        SceneBuilder.Run(2);
        Paint(1, 1, "OnSelectTowerCross");
        Assert.Equal("Низя так!", Note());
        Assert.IsType<Box>(Battle.Instance.Boxes[1, 1]);
        SceneBuilder.Tap(1, 1);
        for (int y = 0; y < 5; y++)
            Paint(2, y, "OnSelectOrange");
        Paint(1, 2, "OnSelectTowerX");
        // An X tower without a Y is refused at the stage change; adding the Y lets the level move
        // to stage two.
        Battle.Instance.EditorNextStage();
        Assert.Equal("Хнык, а где мой братик? :(", Note());
        Assert.Equal(GameType.EditorStageOne, Battle.Type);
        Paint(3, 2, "OnSelectTowerY");
        Battle.Instance.EditorNextStage();
        Assert.Equal(GameType.EditorStageTwo, Battle.Type);

        // Records a turn of X, resets, turns Y, then undoes: the undo drops Y's turn, leaving X's
        // turn as the only help.
        var x = Battle.Instance.Boxes[1, 2];
        SceneBuilder.Run(0.1f);
        Assert.True(SceneBuilder.Tap(1, 2));
        Battle.Instance.OnResetGame();
        Assert.True(SceneBuilder.Tap(3, 2));
        Battle.Instance.OnPlayerMoveBack();
        Assert.Same(x, Battle.Instance.TowerHelp.Single());
    }

    [Fact]
    public void LevelsSortByEachControlMoveIntoAFolderAndComeBackWhenItIsRemoved()
    {
        StartGame();
        UI.ShowScreen("EditorScreen");
        var editor = EditorScreen.Instance;
        foreach (var rating in new[] { "B91", "C15", "A59" })
            new LevelData(null) { Name = rating.Substring(0, 1), YourStars = (rating[1] - '0') / 10f, YourComplexity = (rating[2] - '0') / 10f }.SavePrefs();
        editor.ShowFolder(null);
        System.Func<string> order = () => string.Concat(editor.LevelPull.Items.Where(i => i.activeSelf).Select(i => i.GetComponent<EditorLevelItem>().Level.Name));
        // Unsorted, the root lists the levels as B, C, A, the order they were saved in.
        Assert.Equal("BCA", order());
        var sorted = "";
        // Traced: name gives ABC, name again reverses to CBA, stars rising 0.1, 0.5, 0.9 give CAB,
        // complexity rising gives BCA and a second click reverses it to ACB.
        foreach (var control in new[] { editor.SortName, editor.SortName, editor.SortStars, editor.SortComplexity, editor.SortComplexity })
        {
            control.OnClick();
            sorted += order() + " ";
        }
        Assert.Equal("ABC CBA CAB BCA ACB ", sorted);
        SceneBuilder.Run(0.1f);

        // Ticking A shows the move button; moving it into the new folder leaves that folder
        // showing only A and hides the button.
        Shown<EditorLevelItem>(editor.LevelPull, i => i.Level.Name == "A").Selected.value = true;
        Assert.True(editor.MoveButton.activeSelf);
        editor.NewFolder();
        SceneBuilder.Find("UI/EditorFolderViewer").SendMessage("SaveFolder");
        Folder("NEW FOLDER").OnClick();
        editor.MoveSelected();
        Assert.Equal("A", order());
        Assert.False(editor.MoveButton.activeSelf);

        StartGame();
        Assert.Equal("NEW FOLDER", LevelData.All.Single(l => l.Name == "A").EditorFolder.Name);
        UI.ShowScreen("EditorScreen");
        editor = EditorScreen.Instance;
        // Deleting the folder puts A back at the root, so the root lists BCA again, and after the
        // restart one folder entry is left and no level names a folder.
        EditorFolderViewer.ShowViewer(Folder("NEW FOLDER"));
        SceneBuilder.Find("UI/EditorFolderViewer").SendMessage("DeleteFolder");
        Assert.Equal("BCA", order());

        StartGame();
        Assert.Single(EditorScreen.Folders);
        Assert.All(LevelData.All, l => Assert.Null(l.EditorFolder));
    }
}
