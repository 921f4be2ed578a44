/*
 * Checks board rules on hand-written and generated boards: the win test, tower turns and their
 * undo, generated and shipped levels being solved by their help towers, and stage unlocking and
 * level order. Level turns a compact text board into a GameData.Level, and Start gets a live
 * Battle by opening a plain 3x3 board through Campaign.Open, after which most tests load their own
 * board with LoadLevel.
 */
using System.Linq;
using Xunit;

public class BoardRulesTests : GameTest
{
    // Rows from the top, one char a cell as SceneBuilder.Board prints it.
    static GameData.Level Level(string board)
    {
        // Rows are split on '/', the first being the top. Cells are stored column by column with y
        // counted from the bottom: for "GOG/GOG/OOG", h is 3 and cell x=1, y=0 is read from the
        // last row as 'O'. The type is the char's index in the table minus one, so '.' gives -1,
        // 'O' 0 and 'C' 7; a char not in the table gives -2.
        var rows = board.Split('/');
        int h = rows.Length, w = rows[0].Length;
        var types = new int[w * h];
        for (int x = 0; x < w; x++)
            for (int y = 0; y < h; y++)
                types[x * h + y] = ".OGRTYXBC".IndexOf(rows[h - 1 - y][x]) - 1;
        return new GameData.Level { Width = w, Height = h, Types = types, Path = new int[0] };
    }

    Battle Start()
    {
        StartGame();
        return Campaign.Open(Level("GGG/GGG/GGG"));
    }

    /// <summary>
    /// A full bottom row or a broken column gives -1; the last case wins by a path that climbs at
    /// column 0, crosses the whole middle row and rises at column 2.
    /// </summary>
    [Theory]
    [InlineData("GGG/GGG/OOO", -1)]
    [InlineData("GOG/GGG/GOG", -1)]
    [InlineData("GOG/GOG/OOG", 1)]
    [InlineData("GGO/OOO/OGG", 0)]
    public void VictoryNeedsAnOrangePathFromBottomToTop(string board, int column)
    {
        var battle = Start();
        battle.LoadLevel(Level(board));
        Assert.Equal(column, battle.CheckVictory());
    }

    [Theory]
    [InlineData("OGR/GTO/RRG", 1, 1)]
    [InlineData("OGRGO/GRROG/RGBOR/OOGRG/GRGOO", 2, 2)]
    [InlineData("OGRGO/GRROG/RGCOR/OOGRG/GRGOO", 2, 2)]
    [InlineData("OGRGRO/GXROYG/RRGOGR", 1, 1)]
    [InlineData("OGRGRO/GXROYG/RRGOGR", 4, 1)]
    public void RotationAndItsUndoRestoreTheBoard(string board, int x, int y)
    {
        var battle = Start();
        battle.LoadLevel(Level(board));
        var tower = battle.Boxes[x, y] as Tower;
        // For an X or Y tower the partner is the static tower of the other kind, and ring reads
        // the 3x3 block around it, so a turn must also change the partner's surroundings; other
        // towers give an empty ring.
        var partner = tower.Type == BattleItemType.TowerX ? Tower.TowerY : tower.Type == BattleItemType.TowerY ? Tower.TowerX : null;
        System.Func<string> ring = () => partner == null ? "" : string.Concat(from i in new[] { -1, 0, 1 } from j in new[] { -1, 0, 1 }
            select battle.Boxes[partner.x + i, partner.y + j].Type);
        var start = Campaign.Cells();
        var partnerStart = ring();

        tower.Rotate();
        Assert.NotEqual(start, Campaign.Cells());
        if (partner != null)
            Assert.NotEqual(partnerStart, ring());
        // Rotate(true) undoes the turn and must bring back the exact board text before "moves".
        tower.Rotate(true);
        Assert.Equal(start, Campaign.Cells());
    }

    [Fact]
    public void GeneratedBoardsStartUnsolvedAndTowerHelpSolvesThem()
    {
        var battle = Start();
        Battle.Type = GameType.Bliz;
        for (int seed = 1; seed <= 8; seed++)
        {
            // Each seed fixes Random, so a failure names a repeatable board; sizes vary with seed
            // % 3: seed 1 gives 6 by 6, seed 2 gives 7 by 5, seed 3 gives 5 by 7.
            UnityEngine.Random.InitState(seed);
            Battle.TargetWidth = 5 + seed % 3;
            Battle.TargetHeight = 7 - seed % 3;
            battle.InitGame();
            // Fresh boards must be unsolved, and one turn of each help tower must solve them.
            Assert.True(battle.CheckVictory() < 0 && battle.TowerHelp.Count > 0, "seed " + seed);
            foreach (var tower in battle.TowerHelp)
                tower.Rotate();
            Assert.True(battle.CheckVictory() >= 0, "seed " + seed);
        }
    }

    [Fact]
    public void EveryShippedLevelIsSolvedByItsStoredSolution()
    {
        var battle = Start();
        foreach (var level in GameData.Game.Stages.SelectMany(s => s.Levels))
        {
            battle.LoadLevel(level);
            // TargetMoves for a shipped level must equal its stored Path length.
            Assert.True(battle.CheckVictory() < 0 && Battle.TargetMoves == level.Path.Length, "level " + level.GlobalId);
            foreach (var tower in battle.TowerHelp)
                tower.Rotate();
            Assert.True(battle.CheckVictory() >= 0, "level " + level.GlobalId);
        }
    }

    [Fact]
    public void SecondStageOpensAtFifteenStars()
    {
        StartGame();
        UI.ShowScreen("StageScreen");
        var screen = StageScreen.instance;
        var levels = GameData.Game.Stages[0].Levels;
        // With 14 stars, next opens a locked popup reading 14/15 and shows no level boxes; the
        // 15th star lets next show stage 2's three boxes with only the first open.
        for (int i = 0; i < 14; i++)
            levels[i].Star = true;
        screen.Next();
        SceneBuilder.Run(1);
        Assert.True(screen.Popup.activeSelf);
        Assert.Equal("14/15", screen.PopupStars.text + "/" + screen.PopupMaxStars.text);
        Assert.Empty(Campaign.LevelBoxes());

        screen.Prev();
        SceneBuilder.Run(1);
        levels[14].Star = true;
        screen.Next();
        SceneBuilder.Run(1);
        Assert.False(screen.Popup.activeSelf);
        var boxes = Campaign.LevelBoxes();
        Assert.Equal(3, boxes.Count);
        Assert.True(boxes[0].IsOpen && !boxes[1].IsOpen);
    }

    [Fact]
    public void NextLevelFollowsTheStageThenReturnsToTheStageScreen()
    {
        StartGame();
        var victory = SceneBuilder.Find("UI/Victory").GetComponent<VictoryScreen>();
        var stages = GameData.Game.Stages;
        Battle.Type = GameType.Level;
        Battle.Level = stages[0].Levels[0];
        victory.OnNextLevel();
        Assert.Same(stages[0].Levels[1], Battle.Level);
        Assert.Equal("GameScreen", UI.CurrentScreen.Name);
        Assert.Equal(stages[0].Levels[1].Width, Battle.Instance.Width);

        // Stage 0's last level (index 14) and stage 1's level 2 both lead back to the stage screen
        // instead of another level.
        foreach (var last in new[] { stages[0].Levels[14], stages[1].Levels[2] })
        {
            Battle.Level = last;
            victory.OnNextLevel();
            Assert.Equal("StageScreen", UI.CurrentScreen.Name);
        }
    }
}
