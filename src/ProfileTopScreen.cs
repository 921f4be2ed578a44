/*
 * Shows one of three win rankings (world, daily or league) and the user's own row below it. The
 * On* handlers pick the list by setting _top and resetting _updateTrack, and restart the reveal
 * animation. Update then rewrites the labels whenever GameData.Tournament.UpdateTrack differs from
 * the cached value.
 */
using UnityEngine;
public class ProfileTopScreen : BaseScreen
{
    public TopListItem[] TopList;
    public TopListItem UserScore;
    public UILabel UserPlace;
    public UIControlsShower Shower;
    public UIToggle StartToggle;
    /// <summary>
    /// Set to -1 so the next Update sees a mismatch with UpdateTrack and redraws the list.
    /// </summary>
    private int _updateTrack;
    /// <summary>
    /// Selects the list: 0 world, 1 daily, 2 league.
    /// </summary>
    private int _top;
    public override void Show()
    {
        base.Show();
        StartToggle.value = true;
        OnWorld();
    }
    public void OnLeague()
    {
        _top = 2;
        _updateTrack = -1;
        Shower.OnDisable();
        // The number of controls revealed is the list length plus two.
        Shower.OnShow(GameData.Blitz.League.Length + 2);
    }
    public void OnDaily()
    {
        _top = 1;
        _updateTrack = -1;
        Shower.OnDisable();
        Shower.OnShow(GameData.Blitz.Daily.Length + 2);
    }
    public void OnWorld()
    {
        _top = 0;
        _updateTrack = -1;
        Shower.OnDisable();
        Shower.OnShow(GameData.Blitz.World.Length + 2);
    }
    private void TopUpdate(GameData.BlitzUser[] users)
    {
        // Rows beyond the users array keep whatever they showed before, because they are not
        // cleared.
        for (int i = 0; i < TopList.Length; i++)
            if (i < users.Length)
            {
                // Only the daily list shows DailyWins. The world and league lists both show total
                // Wins.
                TopList[i].Score.text = (_top == 1 ? users[i].DailyWins : users[i].Wins).ToString();
                TopList[i].Name.text = users[i].Name;
                TopList[i].Avatar.mainTexture = users[i].Avatar.Texture;
                TopList[i].League.SetActive(true);
                TopList[i].League.spriteName = "league_" + users[i].League;
            }
    }
    private void Update()
    {
        if (_updateTrack != GameData.Tournament.UpdateTrack)
        {
            _updateTrack = GameData.Tournament.UpdateTrack;
            switch (_top)
            {
                case 0:
                    TopUpdate(GameData.Blitz.World);
                    // A place of 0 is shown as "-". Otherwise the place is shown with a trailing
                    // dot, for example 7 becomes "7.".
                    UserPlace.text = GameData.Blitz.WorldPlace != 0 ? GameData.Blitz.WorldPlace + "." : "-";
                    UserScore.Score.text = GameData.Blitz.Wins.ToString();
                    break;
                case 1:
                    TopUpdate(GameData.Blitz.Daily);
                    UserPlace.text = GameData.Blitz.DailyPlace != 0 ? GameData.Blitz.DailyPlace + "." : "-";
                    UserScore.Score.text = GameData.Blitz.DailyWins.ToString();
                    break;
                case 2:
                    TopUpdate(GameData.Blitz.League);
                    UserPlace.text = GameData.Blitz.LeaguePlace != 0 ? GameData.Blitz.LeaguePlace + "." : "-";
                    UserScore.Score.text =  GameData.Blitz.Wins.ToString();
                    break;
            }
            
            UserScore.Avatar.mainTexture = Engine.User.Avatar.Texture;
            UserScore.Name.text = Engine.User.Name;
            UserScore.League.spriteName = "league_" + GameData.Blitz.LeagueId;
        }
    }
}
