/*
 * Victory screen that animates the earned star, shows the level and step count, records
 * achievement progress, and handles moving on or sharing.
 */
using UnityEngine;
public class VictoryScreen : BaseScreen
{
    public GameObject YellowStar;
    public GameObject WhiteStar;
    public UILabel Level;
    public UILabel Steps;
    public UILabel ShareStage;
    public UILabel ShareStars;
    public override void Show()
    {
        base.Show();
        // A yellow star is earned when moves are at or under the target. Otherwise a white star is
        // shown.
        bool yellowStar = Battle.CurrentMoves <= Battle.TargetMoves;
        YellowStar.SetActive(yellowStar);
        WhiteStar.SetActive(!yellowStar);
        GameObject obj = yellowStar ? YellowStar : WhiteStar;
        var tween = UITweener.Begin<TweenScale>(obj, 0.5f);
        // Starting at the tween's from scale keeps the star from appearing full size for one
        // frame.
        obj.transform.localScale = tween.from;
        UITweener.Begin<TweenRotation>(obj, 0.5f);
        Level.text = Localization.Get("lng_m_level") + " " + Battle.Level.Id;
        Steps.text = Localization.Get("lng_m_steps") + ": " + Battle.Level.Steps;

        ASound.PlayEffect("Win", 1);

        GameData.Achievements.SetProgress(GameData.AchievementType.Level, Battle.Level.GlobalId);
    }
    public void OnNextLevel()
    {
        // With no current level, "next" returns to the main screen.
        if (Battle.Level == null)
        {
            UI.ShowScreen("MainScreen");
            return;
        }
        
        GameData.Level nextLevel = Battle.Level.Next;
        // Returns to the stage list when this is the last level, the next stage lacks
        // StageIndex*UNLOCK_STAGE_STARS stars, or the next level sits in another stage.
        if (nextLevel == null || GameData.Game.Stars < nextLevel.StageIndex*GameData.Game.UNLOCK_STAGE_STARS || nextLevel.StageIndex != Battle.Level.StageIndex)
        {
            UI.ShowScreen("StageScreen");
            return;
        }

        // Saving the stage index makes StageScreen reopen on this stage.
        PlayerPrefs.SetInt("stage_index", nextLevel.StageIndex);
        PlayerPrefs.Save();

        Battle.Level = nextLevel;

        // The start event is logged only while LevelData.Selected is null.
        if (LevelData.Selected == null && Battle.Level != null)
            GoogleAnalyticsV4.instance.LogEvent("Level", "Start", "Level " + Battle.Level.GlobalId, 1);

        UI.ShowScreen("GameScreen");
    }

    public void OnShare()
    {
        int stars = GameData.Game.Stars;
        string text = string.Empty;
        // Picks the word form: exactly 1, 2 to 4, or more than 4. Zero stars leaves the text
        // empty.
        if (stars == 1)
            text =  "1 " + Localization.Get("lng_share_star_one");
        if (stars > 1 && stars <= 4)
            text = stars + " " + Localization.Get("lng_share_star_two");
        if (stars > 4)
            text = stars + " " + Localization.Get("lng_share_star_more");
        ShareStars.text = text;
        if (Battle.Level == null)
            ShareStage.text = string.Format(Localization.Get("lng_share_stage"), 1);
        else
            ShareStage.text = string.Format(Localization.Get("lng_share_stage"), Battle.Level.StageIndex + 1);

        if (LevelData.Selected == null && Battle.Level != null)
            GoogleAnalyticsV4.instance.LogEvent("App", "Share", "Level " + Battle.Level.Id, 1);

        ShareIntent.ShareResult(string.Empty);
        GameData.Achievements.AddProgress(GameData.AchievementType.Share, 1);
    }
}
