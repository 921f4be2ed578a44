/*
 * Shares campaign helpers with other test classes and tests play of campaign levels: opening,
 * winning and saving stars, undo charges, restarts, video help and the undo tutorial.
 * Campaign.Open sets the static Battle.Type and Battle.Level before showing the game screen, and
 * Open and Turn each run one second of game time after acting, before the caller checks state.
 * Cells compares boards by the text SceneBuilder.Board prints before its moves count.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

static class Campaign
{
    public static Battle Open(GameData.Level level)
    {
        Battle.Type = GameType.Level;
        Battle.Level = level;
        UI.ShowScreen("GameScreen");
        SceneBuilder.Run(1);
        return Battle.Instance;
    }

    public static Battle Open(int id)
    {
        // Ids count from one into stage 0: Open(3) loads Levels[2].
        return Open(GameData.Game.Stages[0].Levels[id - 1]);
    }

    public static void Turn(Tower tower)
    {
        // Asserts the tap hit the tower's cell, then runs one second.
        Assert.True(SceneBuilder.Tap(tower.x, tower.y));
        SceneBuilder.Run(1);
    }

    public static string Cells()
    {
        return SceneBuilder.Board().Split("moves")[0];
    }

    public static List<LevelBox> LevelBoxes()
    {
        // Inactive pool items are left out, so the list holds only boxes the stage screen shows.
        return StageScreen.instance.BoxPull.Items.Where(o => o.activeSelf).Select(o => o.GetComponent<LevelBox>()).ToList();
    }
}

public class CampaignTests : GameTest
{
    static void Video()
    {
        // Sends ShowVideoAction to the Engine object; the asserts after each call show it
        // refilling undo charges or granting help.
        SceneBuilder.Find("Engine").SendMessage("ShowVideoAction");
    }

    [Fact]
    public void FirstLevelIsOpenPlayedToVictoryAndItsStarKept()
    {
        StartGame();
        UI.ShowScreen("StageScreen");
        var boxes = Campaign.LevelBoxes();
        // Stage 0 shows 15 boxes with only the first open; a click on the locked second box stays
        // on the stage screen.
        Assert.Equal(15, boxes.Count);
        Assert.Equal(new[] { 0 }, boxes.Select((b, i) => b.IsOpen ? i : -1).Where(i => i >= 0));
        boxes[1].OnClick();
        Assert.Equal("StageScreen", UI.CurrentScreen.Name);

        boxes[0].OnClick();
        SceneBuilder.Run(1);
        Assert.Equal("GameScreen", UI.CurrentScreen.Name);
        Assert.True(Tutorual.Instance.TowerHelp.activeSelf);
        foreach (var tower in Battle.Instance.TowerHelp.ToArray())
            Campaign.Turn(tower);
        Assert.True(RunUntil(() => UI.CurrentScreen.Name == "Victory"));
        // Level progress is saved as JSON under "lp", keyed by level id as text; level 1 must hold
        // Star 1 and Steps 1.
        var saved = (Hashtable)((Hashtable)MiniJSON.jsonDecode(PlayerPrefs.GetString("lp")))["1"];
        Assert.Equal(1, saved.ToInt("Star"));
        Assert.Equal(1, saved.ToInt("Steps"));

        // Clearing Stages makes the data after the restart come from StartGame's load, which must
        // carry the star and steps and open level 2 but not level 3.
        GameData.Game.Stages = null;
        StartGame();
        UI.ShowScreen("StageScreen");
        boxes = Campaign.LevelBoxes();
        Assert.True(boxes[0].IsStar && boxes[1].IsOpen && !boxes[2].IsOpen);
        Assert.Equal(1, GameData.Game.Stages[0].Levels[0].Steps);

        // A win over par leaves no star; a later one at par earns it.
        var level = GameData.Game.Stages[0].Levels[2];
        var towers = Campaign.Open(level).TowerHelp.ToArray();
        // Worked run on level 3: eight extra turns of one tower, then one turn of each help tower,
        // make 10 steps and no star; the replay with just the help turns takes 2, earns the star,
        // and BestSteps drops from 10 to 2.
        for (int i = 0; i < 8; i++)
            Campaign.Turn(towers[1]);
        foreach (var tower in towers)
            Campaign.Turn(tower);
        Assert.True(RunUntil(() => UI.CurrentScreen.Name == "Victory"));
        Assert.False(level.Star);
        Assert.Equal(10, level.BestSteps);
        foreach (var tower in Campaign.Open(level).TowerHelp.ToArray())
            Campaign.Turn(tower);
        Assert.True(RunUntil(() => UI.CurrentScreen.Name == "Victory"));
        Assert.True(level.Star);
        Assert.Equal(2, level.BestSteps);
    }

    [Fact]
    public void UndoSpendsAChargeAndAtZeroTheVideoRefills()
    {
        StartGame();
        var battle = Campaign.Open(3);
        var start = Campaign.Cells();
        Campaign.Turn(battle.TowerHelp[0]);
        Assert.NotEqual(start, Campaign.Cells());
        // Undo restores the board and move count; charges read 20 after it.
        battle.OnPlayerMoveBack();
        Assert.Equal(start, Campaign.Cells());
        Assert.Equal(0, Battle.CurrentMoves);
        Assert.Equal(20, battle.BackCharge.Value);

        // With no charges, undo opens the charge window and keeps the move; the video then leaves
        // 21 charges.
        battle.BackCharge.Value = 0;
        SceneBuilder.Run(1);
        Campaign.Turn(battle.TowerHelp[0]);
        battle.OnPlayerMoveBack();
        Assert.True(SceneBuilder.Find("UI/ChargeProposelWindow").activeSelf);
        Assert.Equal(1, Battle.CurrentMoves);
        Video();
        Assert.Equal(21, battle.BackCharge.Value);
    }

    [Fact]
    public void ThirdRestartWithoutHelpShowsTheHelpTutorial()
    {
        StartGame();
        var battle = Campaign.Open(3);
        var start = Campaign.Cells();
        // Each pass turns one tower and resets; the tooltip is hidden before each pass and shows,
        // with the fake help button, after the third reset.
        for (int i = 0; i < 3; i++)
        {
            Assert.False(Tutorual.Instance.HelpButtonTooltip.activeSelf);
            Campaign.Turn(battle.TowerHelp[0]);
            battle.OnResetGame();
            Assert.Equal(start, Campaign.Cells());
            Assert.Equal(0, Battle.CurrentMoves);
        }
        Assert.True(Tutorual.Instance.HelpButtonTooltip.activeSelf && Tutorual.Instance.HelpButtonFake.activeSelf);
    }

    [Fact]
    public void HelpAfterTheVideoReplaysTheSolutionThenResets()
    {
        StartGame();
        var battle = Campaign.Open(3);
        var start = Campaign.Cells();
        // The solved board is recorded by turning the help towers directly, then the level is
        // reset before help is asked for.
        foreach (var tower in battle.TowerHelp)
            tower.Rotate();
        var solved = Campaign.Cells();
        battle.ResetGame();

        // Help first opens the offer window; the video raises HelpCount from 0 to 1 and starts a
        // replay that reaches the solved board, then unlocks with the start board back and no
        // victory screen two seconds later.
        battle.OnHelp();
        Assert.True(SceneBuilder.Find("UI/HelpProposelWindow").activeSelf);
        Assert.Equal(0, Engine.User.HelpCount);
        Video();
        Assert.Equal(1, Engine.User.HelpCount);
        Assert.True(RunUntil(() => Campaign.Cells() == solved));
        Assert.True(RunUntil(() => !Battle.IsLocked));
        Assert.Equal(start, Campaign.Cells());
        SceneBuilder.Run(2);
        Assert.Equal("GameScreen", UI.CurrentScreen.Name);
    }

    [Fact]
    public void FifthLevelWalksThroughTheUndoTutorial()
    {
        StartGame();
        var battle = Campaign.Open(5);
        var first = battle.Boxes[1, 1] as Tower;
        // The tutorial allows only AccessTower: a turn of another help tower leaves the move count
        // at 0.
        Assert.Same(first, Tutorual.AccessTower);
        Campaign.Turn(battle.TowerHelp.Find(t => t != first));
        Assert.Equal(0, Battle.CurrentMoves);

        // Turning the allowed tower brings the undo tooltip; after NextPhase the move count is
        // back at 0, and the three help towers must then be turned in list order, each being
        // AccessTower when its turn comes, before the tutorial ends and the level is won.
        Campaign.Turn(first);
        Assert.True(Tutorual.Instance.BackButtonTooltip.activeSelf);
        Tutorual.Instance.NextPhase();
        SceneBuilder.Run(1);
        Assert.Equal(0, Battle.CurrentMoves);
        for (int i = 0; i < 3; i++)
        {
            Assert.Same(battle.TowerHelp[i], Tutorual.AccessTower);
            Campaign.Turn(battle.TowerHelp[i]);
        }
        Assert.False(Tutorual.IsActive);
        Assert.True(RunUntil(() => UI.CurrentScreen.Name == "Victory"));
    }
}
