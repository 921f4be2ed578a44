using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartOpensDailyBonusThenMainScreenWithProfileAndFish()
    {
        StartGame();

        Assert.Equal("DailyBonusScreen", UI.CurrentScreen.Name);
        Assert.Equal(10, Engine.Fish.Value);
        Assert.Equal("LocalPlayer", Engine.User.Name);

        UI.CurrentScreen.GetComponent<DailyBonusScreen>().CollectPrize();
        Assert.Equal("MainScreen", UI.CurrentScreen.Name);
        Assert.Equal(20, Engine.Fish.Value);
    }
}
