using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

public class OnlineTests : GameTest
{
    // Taps the board's towers in the order of its solution.
    static void Solve()
    {
        // The solution is copied to an array before the first tap, so the loop walks a fixed list
        // of towers.
        foreach (var tower in Battle.Instance.TowerHelp.ToArray())
        {
            Assert.True(SceneBuilder.Tap(tower.x, tower.y));
            // Each tap locks the board, and the next tap is only tried once it unlocks or five
            // seconds pass.
            RunUntil(() => !Battle.IsLocked);
        }
    }

    // Starts against the stand-in and waits for the two top lists asked at sign-in; the first
    // connection of a run takes longer.
    void StartOnline()
    {
        // The counter is read before start. The wait ends when it has grown by two, for example
        // from 3 to 5, and allows up to 60 seconds.
        int track = GameData.Tournament.UpdateTrack;
        StartGame(true);
        Assert.True(RunUntil(() => GameData.Tournament.UpdateTrack >= track + 2, 60));
    }

    static T Screen<T>(string name) where T : Component
    {
        // The name is a path below the UI object, so a screen and its children can both be
        // reached.
        return SceneBuilder.Find("UI/" + name).GetComponent<T>();
    }

    static void PlayLevel(int index)
    {
        // Index counts within the first stage, so PlayLevel(1) plays its second level. Level and
        // Type are both set before GameScreen is shown.
        Battle.Level = GameData.Game.Stages[0].Levels[index];
        Battle.Type = GameType.Level;
        UI.ShowScreen("GameScreen");
        Solve();
        Assert.True(RunUntil(() => UI.CurrentScreen.Name == "Victory"));
    }

    // The social stand-in keeps reported achievements for the whole run; Engine loads them at sign-in.
    static void ForgetSocialAchievements()
    {
        var field = typeof(Social).GetField("sAchievements", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        ((IDictionary)field.GetValue(null)).Clear();
    }

    [Fact]
    public void BlitzMatchWinPaysFishAndShowsThePlayerInEachTopTab()
    {
        StartOnline();
        int fish = Engine.Fish.Value;
        // The rival's result is drawn: with this seed it loses to a solve at par.
        UnityEngine.Random.InitState(3);
        UI.ShowScreen("BlizStartScreen");
        // After 1.9 seconds the start screen is still up, and by 2.1 seconds the board has opened.
        SceneBuilder.Run(1.9f);
        Assert.Equal("BlizStartScreen", UI.CurrentScreen.Name);
        SceneBuilder.Run(0.2f);
        Assert.Equal("GameScreen", UI.CurrentScreen.Name);
        Assert.True(Battle.Instance.CheckVictory() < 0);

        Solve();
        Assert.True(RunUntil(() => UI.CurrentScreen.Name == "BlizEndScreen"));
        Assert.Equal(Engine.User.Name, Screen<BlizEndScreen>("BlizEndScreen").WinnerName.text);
        Assert.Equal(fish + 20, Engine.Fish.Value);
        // The server answers later than the local payout, so the world place is polled.
        Assert.True(RunUntil(() => GameData.Blitz.WorldPlace == 1 && GameData.Blitz.World[0].Id == Engine.User.UID));

        SceneBuilder.Find("UI/BlizEndScreen/NewGame").SendMessage("OnClick");
        Assert.Equal("GameScreen", UI.CurrentScreen.Name);
        Assert.Null(LevelData.Selected);
        Assert.True(Battle.Instance.CheckVictory() < 0);

        Engine.Instance.OpenLeaderboard();
        var top = Screen<ProfileTopScreen>("ProfileTopScreen");
        // Each tab must list only the player: one visible row with score 1 and place "1.".
        foreach (Action tab in new Action[] { top.OnWorld, top.OnDaily, top.OnLeague })
        {
            tab();
            SceneBuilder.Run(0.5f);
            Assert.True(top.TopList[0].gameObject.activeSelf);
            Assert.False(top.TopList[1].gameObject.activeSelf);
            Assert.Equal(Engine.User.Name, top.TopList[0].Name.text);
            Assert.Equal("1", top.TopList[0].Score.text);
            Assert.Equal("1.", top.UserPlace.text);
        }
    }

    [Fact]
    public void TournamentChallengeSendsScoreShownInTopList()
    {
        StartOnline();
        Engine.Fish.Value = 100;
        Engine.Instance.OpenOnline();
        // Buying entry with 100 fish leaves 0, and the price is hidden while the paid challenge is
        // available.
        Screen<TourScreen>("OnlineScreen").OnBuyTournament();
        var top = Screen<TournamentTopScreen>("TournamentTopScreen");
        Assert.Equal(top, UI.CurrentScreen);
        Assert.Equal(0, Engine.Fish.Value);
        Assert.False(top.PriceObject.activeSelf);

        top.StartChalange();
        for (int board = 1; board <= 3; board++)
        {
            Assert.Equal("GameScreen", UI.CurrentScreen.Name);
            Solve();
            // The index after boards 1, 2 and 3 is 1, 2 and then 0, so the third solve wraps it
            // back to the start.
            Assert.True(RunUntil(() => GameData.Tournament.ChalangeIndex == board % 3));
        }
        Assert.Equal("EndChalangeScreen", UI.CurrentScreen.Name);
        int score = GameData.Tournament.ChalangeScore;
        Assert.True(score > 0);
        Assert.True(RunUntil(() => GameData.Tournament.Score == score));

        // After a finished challenge, a second run costs 10 fish, and 15 minus 10 leaves the 5
        // checked below.
        Screen<TourScreen>("OnlineScreen").OnBuyTournament();
        SceneBuilder.Run(0.1f);
        Assert.Equal(Engine.User.Name, top.TopList[0].Name.text);
        Assert.Equal(score.ToString(), top.TopList[0].Score.text);
        Assert.EndsWith("№1", top.UserPlace.text);
        Assert.True(top.PriceObject.activeSelf);
        Assert.Equal("10[F]", top.ChalangePrice.text);

        Engine.Fish.Value = 15;
        top.StartChalange();
        Assert.Equal(5, Engine.Fish.Value);
    }

    [Fact]
    public void RewardedVideoAddsFish()
    {
        StartGame();
        Engine.Instance.OpenOnline();
        int fish = Engine.Fish.Value;
        // Asking for fish only opens the offer window. The 70 fish come when the video action
        // runs.
        Screen<TourScreen>("OnlineScreen").OnAddFish();
        Assert.Contains(UI.Windows, w => w.Name == "FishProposelWindow");
        Assert.Equal(fish, Engine.Fish.Value);
        Engine.Instance.ShowVideoAction();
        Assert.Equal(fish + 70, Engine.Fish.Value);
    }

    [Fact]
    public void LevelWinCompletesAchievementAndResetClearsIt()
    {
        // Cleared before StartGame, so an achievement reported by an earlier test is not loaded as
        // done in this one.
        ForgetSocialAchievements();
        StartGame();
        Assert.False(GameData.Achievements.Completed(FillshapeGPG.achievement_great_start));
        PlayLevel(1);
        Assert.True(GameData.Achievements.Completed(FillshapeGPG.achievement_great_start));
        Assert.False(GameData.Achievements.Completed(FillshapeGPG.achievement_traveller));
        Assert.Contains("Log: Social: achievement " + FillshapeGPG.achievement_great_start + " at 100", Log);
        Assert.Equal(1, Engine.User.Achivements);

        Engine.Instance.ResetAchievements();
        Assert.False(GameData.Achievements.Completed(FillshapeGPG.achievement_great_start));
        Assert.Equal(0, Engine.User.Achivements);
    }

    [Fact]
    public void ProgressComesBackInFreshDataFolder()
    {
        StartOnline();
        PlayLevel(1);
        // Frames run for a full four seconds, since the condition is never true, giving the
        // finished level time to reach the server.
        RunUntil(() => false, 4);

        // The fresh folder sits inside DataPath, so Dispose deletes it too. Nulling Stages makes
        // them load again from the empty folder.
        var fresh = Path.Combine(DataPath, "fresh");
        Directory.CreateDirectory(fresh);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", fresh);
        GameData.Game.Stages = null;
        Assert.False(GameData.Game.Stages[0].Levels[1].Star);
        StartGame();
        Assert.True(RunUntil(() => GameData.Game.Stages[0].Levels[1].Star));
        Assert.Equal(1, GameData.Game.Stages[0].Levels[1].BestSteps);
    }

    [Fact]
    public void NoInternetShowsWindowsAndMovesNoFish()
    {
        StartGame();
        Application.internetReachability = NetworkReachability.NotReachable;
        int fish = Engine.Fish.Value;
        Engine.Instance.OpenOnline();
        Assert.NotEqual("OnlineScreen", UI.CurrentScreen.Name);
        Assert.Contains(UI.Windows, w => w.Name == "InternetNotReachableWindow");

        Screen<TourScreen>("OnlineScreen").OnAddFish();
        Assert.Contains(UI.Windows, w => w.Name == "InternetNotReachableAdsWindow");
        Assert.DoesNotContain(UI.Windows, w => w.Name == "FishProposelWindow");
        Assert.Equal(fish, Engine.Fish.Value);
    }
}
