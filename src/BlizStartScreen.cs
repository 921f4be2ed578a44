/*
 * Shows the player's blitz record next to a made-up opponent, then starts a random board after a
 * delay. Opponent wins, losses and achievements are random numbers. A generated name and a random
 * avatar index go into BlizEndScreen's statics so the end screen can show the same opponent.
 * Hiding the screen cancels the pending start.
 */
using System;
using UnityEngine;

public class BlizStartScreen : BaseScreen
{
    public UILabel P1Name;
    public UILabel P1Victory;
    public UILabel P1Lose;
    public UILabel P1Achive;
    public UITexture P1Avatar;

    public UILabel P2Name;
    public UILabel P2Victory;
    public UILabel P2Lose;
    public UILabel P2Achive;
    public UITexture P2Avatar;
    
    public override void Show()
    {
        base.Show();
        P1Victory.text = Localization.Get("lng_bliz_win") + ": " + Engine.User.Wins;
        P1Lose.text = Localization.Get("lng_bliz_lose") + ": " + Engine.User.Lose;
        P1Achive.text = Localization.Get("lng_bliz_achive") + ": " + Engine.User.Achivements + "/" + GameData.Achievements.Items.Length;

        var low = UnityEngine.Random.Range(10, 500);
        var high = UnityEngine.Random.Range(500, 1500);
        // The opponent's wins fall between low and high, which keeps them between 10 and 1499.
        var wins = UnityEngine.Random.Range(low, high);

        P2Victory.text = Localization.Get("lng_bliz_win") + ": " + wins;
        // Losses fall between half the wins and just under 1.5 times them.
        P2Lose.text = Localization.Get("lng_bliz_lose") + ": " + UnityEngine.Random.Range(wins / 2, (wins * 3) / 2);
        P2Achive.text = Localization.Get("lng_bliz_achive") + ": " + UnityEngine.Random.Range(0, GameData.Achievements.Items.Length) +
                        "/" + GameData.Achievements.Items.Length;

        P1Name.text = Engine.User.Name;
        P1Avatar.mainTexture = Engine.User.Avatar.Texture;

        var nameGenerator = GameData.MarkovNameGenerator.CreateDefault();
       
        BlizEndScreen.EAvatar = UnityEngine.Random.Range(0, GameData.Avatars.items.Length);
        P2Avatar.mainTexture = Engine.GetIco(BlizEndScreen.EAvatar);
        BlizEndScreen.EName = nameGenerator.GetNextName();
        P2Name.text = BlizEndScreen.EName;

        // Startlevel runs two seconds later unless Hide cancels it first.
        Invoke("Startlevel", 2f);
    }

    public override void Hide()
    {
        base.Hide();
        CancelInvoke("Startlevel");
    }

    public void Startlevel()
    {
        // Integer Random.Range leaves out its maximum, so width and height are each 5 to 7.
        Battle.TargetWidth = UnityEngine.Random.Range(5, 8);
        Battle.TargetHeight = UnityEngine.Random.Range(5, 8);
        Battle.Type = GameType.Bliz;
        UI.ShowScreen("GameScreen");
    }
}
