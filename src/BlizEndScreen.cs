/*
 * Ends a blitz match by scoring the player against a simulated opponent whose figures are drawn at
 * random around the player's own. Opponent name and avatar come from the statics that
 * BlizStartScreen fills before the match. The higher score wins, with ties going to the player.
 * The winner gets 20 fish and the loser 10. Only a player win reports scores and progress, and the
 * user is saved at the end either way.
 */
using System;
using UnityEngine;

public class BlizEndScreen : BaseScreen
{
    /// <summary>
    /// Opponent avatar index and name, set by BlizStartScreen before the level starts.
    /// </summary>
    public static int EAvatar;
    public static string EName;

    public UITexture WinnerAvatar;
    public UILabel WinnerName;

    public UITexture P1Avatar;
    public UILabel P1Name;
    public UILabel P1Time;
    public UILabel P1Moves;
    public UILabel P1Score;
    public UILabel P1Price;
    
    public UITexture P2Avatar;
    public UILabel P2Name;
    public UILabel P2Time;
    public UILabel P2Moves;
    public UILabel P2Score;
    public UILabel P2Price;
    public GameObject Loading;

    public override void Show()
    {
        base.Show();
        P1Name.text = Engine.User.Name;
        P1Avatar.mainTexture = Engine.User.Avatar.Texture;

        P2Avatar.mainTexture = Engine.GetIco(EAvatar);
        P2Name.text = EName;

        // Elapsed time in hundredths of a second since the level started.
        var time = (int) ((Time.time - Battle.StartLevelTime) * 100);
        // Each move under target is worth 300, plus a base of 1000 and three 3000 pools reduced by
        // time, restarts×100 and backward steps×20. Target 20, moves 18, time 4500, 1 restart, 5
        // steps gives 1600 − 1500 + 2900 + 2900 = 5900.
        var score = (Battle.TargetMoves - Battle.CurrentMoves) * 300 + 1000;
        score += 3000 - time;
        score += 3000 - Battle.RestartCount * 100;
        score += 3000 - Battle.BackwardCount * 20;

        // Opponent time falls between 80% and just under 150% of the player's.
        var ep1Time = UnityEngine.Random.Range((time * 4) / 5, (time * 3) / 2);
        // One time in three the opponent's moves are drawn from the lower of moves and target up
        // to just under 1.25×target. Otherwise they equal the target exactly.
        var ep1Moves = UnityEngine.Random.Range(0, 3) == 0 ? UnityEngine.Random.Range(Mathf.Min(Battle.CurrentMoves, Battle.TargetMoves), (Battle.TargetMoves * 5) / 4) : Battle.TargetMoves;
        var ep1Restart = UnityEngine.Random.Range(0, (Battle.RestartCount * 5) / 4);
        var ep1Backward = UnityEngine.Random.Range(0, (Battle.BackwardCount * 5) / 4);

        var ep1Score = (Battle.TargetMoves - ep1Moves) * 300 + 1000;
        ep1Score += 3000 - ep1Time;
        ep1Score += 3000 - ep1Restart * 100;
        ep1Score += 3000 - ep1Backward*20;

        // A tie counts as a player win.
        if (score >= ep1Score)
        {
            WinnerAvatar.mainTexture = P1Avatar.mainTexture;
            WinnerName.text = P1Name.text;

            P1Price.text = "20[F]";
            P2Price.text = "10[F]";

            Engine.Fish.Value += 20;
            Engine.User.AddWin();
            if (Social.localUser.authenticated)
            {
                Social.ReportScore(score, "BLITZ_LEADERBOARD_ID", null);
            }
            Server.SubmitBlitzScore();
            Server.SubmitProgress();
            GameData.Achievements.AddProgress(GameData.AchievementType.Blitz, 1);
            GameData.Achievements.SetProgress(GameData.AchievementType.Legue, Engine.User.Wins);
            // After a player win the opponent's figures are shown as dashes.
            P2Time.text = Localization.Get("lng_bliz_time") + ": --:--";
            P2Moves.text = Localization.Get("lng_bliz_moves") + ": ---";
            P2Score.text = Localization.Get("lng_bliz_score") + ": ---";

        }
        else
        {
            WinnerAvatar.mainTexture = P2Avatar.mainTexture;
            WinnerName.text = P2Name.text;

            P1Price.text = "10[F]";
            P2Price.text = "20[F]";

            Engine.Fish.Value += 10;
            Engine.User.Lose++;

            GameData.Achievements.SetFailed(GameData.AchievementType.Blitz);

            UpdateTime(P2Time, ep1Time);
            P2Moves.text = Localization.Get("lng_bliz_moves") + ": " + ep1Moves;
            P2Score.text = Localization.Get("lng_bliz_score") + ": " + ep1Score;
            
        }

        UpdateTime(P1Time, time);
        P1Moves.text = Localization.Get("lng_bliz_moves") + ": " + Battle.CurrentMoves;
        P1Score.text = Localization.Get("lng_bliz_score") + ": " + score;

        Engine.User.Save();

    }

    private void UpdateTime(UILabel lbl, int time)
    {
        Debug.Log("Time: " + time);
        // The time is in hundredths, so 7534 shows as 1:15.34 and 5 hundredths as .05.
        var ss = time % 100;
        var s = time / 100;
        var m = s / 60;
        s = s % 60;

        lbl.text = string.Format("{0}: {1}:{2:00}.{3:00}", Localization.Get("lng_bliz_time"), m, s, ss);
    }
}
