/*
 * Checks the first start on a new day: it opens the daily bonus, which pays once and then leads to
 * the main screen. It also checks that the complexity control stops at both ends.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartOpensDailyBonusOnNewDayWhichPaysOnceThenMainScreen()
    {
        // A stored day one below the tournament id makes the start count as a new day.
        PlayerPrefs.SetInt("dbd", GameData.Tournament.Id - 1);
        PlayerPrefs.SetInt("dbc", 4);
        StartGame();
        Assert.Equal("DailyBonusScreen", UI.CurrentScreen.Name);
        Assert.Equal(10, Engine.Fish.Value);
        Assert.Equal("LocalPlayer", Engine.User.Name);
        Assert.False(GameData.Avatars.items[4].Access);

        UI.CurrentScreen.GetComponent<DailyBonusScreen>().CollectPrize();
        Assert.Equal("MainScreen", UI.CurrentScreen.Name);
        // Collecting pays 50 fish, 10 to 60, and opens avatar 4 but not avatar 6.
        Assert.Equal(60, Engine.Fish.Value);
        Assert.True(GameData.Avatars.items[4].Access);
        Assert.False(GameData.Avatars.items[6].Access);

        var complexity = SceneBuilder.Find("UI/MainScreen/Complexity").GetComponent<ComplexityControl>();
        // Prev at the first label stays there, and three Nexts stop at the third.
        complexity.Prev();
        Assert.Equal("lng_character_1", complexity.Label.text);
        for (int i = 0; i < 3; i++)
            complexity.Next();
        Assert.Equal("lng_character_3", complexity.Label.text);
        complexity.Prev();
        Assert.Equal("lng_character_2", complexity.Label.text);
        SceneBuilder.Run(0.1f);

        // A second start on the same day skips the bonus screen, and Collect pays nothing more.
        StartGame();
        Assert.Equal("MainScreen", UI.CurrentScreen.Name);
        GameData.DailyBonus.Collect();
        Assert.Equal(60, Engine.Fish.Value);
    }
}
