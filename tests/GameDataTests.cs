/*
 * Tests data logic with no UI: tournament score and price, daily bonus days, achievement targets,
 * and how server answers are merged into local state. Answer calls a private static Server method
 * by reflection with a Hashtable shaped like a decoded reply, and Row builds one player row with
 * its name as Base64 of UTF-8 bytes, so the tests also check that names are decoded. Some tests
 * set statics that later tests see, such as Tournament.WinnerId.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Text;
using GameData;
using UnityEngine;
using Xunit;

public class GameDataTests : GameTest
{
    static void Answer(string callback, Hashtable data)
    {
        // Invoke wraps an exception thrown by the callback in a TargetInvocationException, so a
        // failing merge surfaces that way.
        typeof(Server).GetMethod(callback, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { data });
    }

    static Hashtable Row(string uid, string name, int avatar, string key = "uscore", int value = 1)
    {
        // A null name is stored as null, not encoded, to test rows that lack a name.
        return new Hashtable { { "uid", uid }, { "uname", name == null ? null : Convert.ToBase64String(Encoding.UTF8.GetBytes(name)) }, { "uavatar", avatar }, { key, value } };
    }

    [Fact]
    public void TournamentScoreAndPrice()
    {
        // The expected score is the sum 10290; the first attempt of a new tournament is free and
        // the next costs 10.
        Assert.Equal(600 + 1000 + 2850 + 2900 + 2940, Tournament.CalculateScore(1.5f, 2, 1, 3));
        Tournament.StartNewTournament();
        Assert.True(Tournament.Access);
        Assert.Equal(0, Tournament.Price);
        Tournament.Attempt++;
        Assert.Equal(10, Tournament.Price);
    }

    [Theory]
    [InlineData(-2, 3, true, 1)]
    [InlineData(-1, 10, true, 1)]
    [InlineData(0, 3, false, 3)]
    public void DailyBonusDayCount(int lastDay, int count, bool ready, int day)
    {
        // dbd is set as an offset from Tournament.Id. Two back gives a ready bonus at day 1; one
        // back with 10 days counted also gives day 1; zero back is not ready and keeps day 3.
        PlayerPrefs.SetInt("dbd", Tournament.Id + lastDay);
        PlayerPrefs.SetInt("dbc", count);
        DailyBonus.Load();
        Assert.Equal(ready, DailyBonus.IsReady);
        Assert.Equal(day, DailyBonus.CountDay);
    }

    [Fact]
    public void AchievementTargets()
    {
        // Blitz progress traced: four wins, a failure and one win complete winner_4 but not
        // winner_5; four more complete winner_5 but not unbeatable, and winner_4 stays complete
        // after the failure.
        for (int i = 0; i < 4; i++)
            Achievements.AddProgress(AchievementType.Blitz, 1);
        Achievements.SetFailed(AchievementType.Blitz);
        Achievements.AddProgress(AchievementType.Blitz, 1);
        Assert.True(Achievements.Completed(FillshapeGPG.achievement_winner_4));
        Assert.False(Achievements.Completed(FillshapeGPG.achievement_winner_5));
        for (int i = 0; i < 4; i++)
            Achievements.AddProgress(AchievementType.Blitz, 1);
        Assert.True(Achievements.Completed(FillshapeGPG.achievement_winner_5));
        Assert.False(Achievements.Completed(FillshapeGPG.achievement_unbeatable));

        // League progress is set, not added: 19 then 5 completes league_2 but not league_3, so the
        // lower value doesn't undo it; 20 completes league_3. These calls leave the user with 8
        // achievements.
        Achievements.SetProgress(AchievementType.Legue, 19);
        Achievements.SetProgress(AchievementType.Legue, 5);
        Assert.True(Achievements.Completed(FillshapeGPG.achievement_league_2));
        Assert.False(Achievements.Completed(FillshapeGPG.achievement_league_3));
        Achievements.SetProgress(AchievementType.Legue, 20);
        Assert.True(Achievements.Completed(FillshapeGPG.achievement_league_3));
        Assert.Equal(8, Engine.User.Achivements);
    }

    [Fact]
    public void TopAnswerMerged()
    {
        var me = Engine.User.UID;
        Engine.User.Name = "Me";
        // No user row leaves Place at 0, and no winner gives an empty WinnerId with a non-empty
        // name. The row named Player is shown under another name, the own row keeps the local name
        // Me over the server's Old, a row with no name still gets one, and a missing friends key
        // leaves Friends empty.
        Answer("UpdateTop", new Hashtable { { "user", null }, { "winner", null },
            { "world", new ArrayList { Row("a", "Player", 2, "uscore", 50), Row(me, "Old", 3, "uscore", 40), Row("b", null, 1) } } });
        Assert.Equal(0, Tournament.Place);
        Assert.Equal("", Tournament.WinnerId);
        Assert.NotEmpty(Tournament.WinnerName);
        Assert.NotEqual("Player", Tournament.World[0].Name);
        Assert.Same(Avatars.items[2], Tournament.World[0].Avatar);
        Assert.Equal("Me", Tournament.World[1].Name);
        Assert.NotEmpty(Tournament.World[2].Name);
        Assert.Empty(Tournament.Friends);

        // With a user row, score, place and tournament id are taken; the winner's Cyrillic name
        // must survive the Base64 and UTF-8 round trip, and avatar numbers index Avatars.items.
        Answer("UpdateTop", new Hashtable { { "user", new Hashtable { { "uscore", 700 }, { "tid", 5 } } }, { "uplace", 3 },
            { "winner", Row("w", "Мария", 3) }, { "world", new ArrayList() }, { "friends", new ArrayList { Row("f", "Ann", 1), Row("g", null, 1) } } });
        Assert.Equal(new[] { 700, 3, 5 }, new[] { Tournament.Score, Tournament.Place, Tournament.TournamentId });
        Assert.Equal("Мария", Tournament.WinnerName);
        Assert.Same(Avatars.items[3], Tournament.WinnerAvatar);
        Assert.False(Tournament.IsWinner);
        Assert.Equal("Ann", Tournament.Friends[0].Name);
        Assert.NotEqual("unknown", Tournament.Friends[1].Name);

        try
        {
            // A winner row with the own UID makes this user the winner under the local name and
            // completes the champion achievement.
            Answer("UpdateTop", new Hashtable { { "user", null }, { "winner", Row(me, "Old", 3) }, { "world", new ArrayList() } });
            Assert.True(Tournament.IsWinner);
            Assert.Equal("Me", Tournament.WinnerName);
            Assert.True(Achievements.Completed(FillshapeGPG.achievement_champion));
        }
        finally
        {
            // A winner gets free videos and undos in later tests.
            Tournament.WinnerId = string.Empty;
        }
    }

    [Fact]
    public void BlitzTopAnswerMerged()
    {
        var me = Engine.User.UID;
        Engine.User.Name = "Me";
        var rows = new ArrayList { Row("a", "Player", 2, "uwins", 9), Row(me, "Old", 3, "uwins", 4), Row("b", null, 1, "uwins", 1) };
        // Without a user row the world place stays 0 even though world_place is 2; the same list
        // serves as world and league.
        Answer("UpdateBlitzTop", new Hashtable { { "user", null }, { "world_place", 2 }, { "world", rows }, { "daily", new ArrayList() }, { "league", rows } });
        Assert.Equal(0, Blitz.WorldPlace);
        Assert.NotEqual("Player", Blitz.World[0].Name);
        Assert.Equal(new[] { 9, 4 }, new[] { Blitz.League[0].Wins, Blitz.League[1].Wins });
        Assert.Equal("Me", Blitz.World[1].Name);
        Assert.NotEqual("Player", Blitz.League[2].Name);
        Assert.False(Achievements.Completed(FillshapeGPG.achievement_winner));

        // Once the user row and places arrive, with the user listed in daily at place 1, the
        // winner achievement completes.
        Answer("UpdateBlitzTop", new Hashtable { { "user", rows[1] }, { "world_place", 2 }, { "daily_place", 1 }, { "league_place", 2 },
            { "world", rows }, { "daily", new ArrayList { rows[1] } }, { "league", rows } });
        Assert.Equal(new[] { 2, 1, 2 }, new[] { Blitz.WorldPlace, Blitz.DailyPlace, Blitz.LeaguePlace });
        Assert.True(Achievements.Completed(FillshapeGPG.achievement_winner));
    }

    [Fact]
    public void ProgressAnswerMergedKeepingTheBetter()
    {
        var level = Game.Stages[0].Levels[0];
        level.BestSteps = 3;
        Engine.User.Wins = 5;
        Engine.User.Lose = 0;
        // A null answer must be ignored. Traced merge for level 1: the star is taken and Steps
        // becomes 4, but BestSteps keeps the local 3 over 4; wins keep the local 5 over 2 and
        // losses take the server's 7 over 0. Level 2, absent from the answer, stays without a
        // star.
        Answer("UpdateProgress", null);
        Answer("UpdateProgress", new Hashtable { { "1", new Hashtable { { "Star", 1 }, { "Steps", 4 }, { "BestSteps", 4 } } }, { "wins", 2 }, { "lose", 7 } });
        Assert.True(level.Star);
        Assert.Equal(new[] { 4, 3 }, new[] { level.Steps, level.BestSteps });
        Assert.Equal(new[] { 5, 7 }, new[] { Engine.User.Wins, Engine.User.Lose });
        Assert.False(Game.Stages[0].Levels[1].Star);
    }
}
