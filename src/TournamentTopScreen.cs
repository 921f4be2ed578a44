/*
 * Tournament ranking screen with world and friends tabs and the user's score and place. It also
 * starts a paid challenge. Tabs reset _updateTrack to -1, and Update redraws whenever
 * GameData.Tournament.UpdateTrack changes.
 */
using UnityEngine;
public class TournamentTopScreen : BaseScreen
{
    public TopListItem[] TopList;
    public TopListItem UserScore;
    public UILabel UserPlace;
    public UIControlsShower Shower;
    public GameObject PriceObject;
    public UILabel ChalangePrice;
    public UIToggle StartToggle;
    private int _updateTrack;
    private bool _isWorld;
    public override void Show()
    {
        base.Show();
        StartToggle.value = true;
        OnWorld();
        // The challenge price is shown only after at least one attempt.
        PriceObject.SetActive(GameData.Tournament.Attempt != 0);
        ChalangePrice.text = GameData.Tournament.Price+"[F]";
    }
    public void OnFriends()
    {
        // The friends tab first asserts that the user is signed in to the social service.
        Engine.AssertSocialAuthorized();
        _isWorld = false;
        _updateTrack = -1;
        Shower.OnDisable();
        Shower.OnShow(GameData.Tournament.Friends.Length + 2);
        GoogleAnalyticsV4.instance.LogScreen("TopFriends");
    }
    public void OnWorld()
    {
        _isWorld = true;
        _updateTrack = -1;
        Shower.OnDisable();
        Shower.OnShow(GameData.Tournament.World.Length + 2);
    }
    private void TopUpdate(GameData.TournamentUser[] users)
    {
        for (int i = 0; i < TopList.Length; i++)
            if (i < users.Length)
            {
                TopList[i].Score.text = users[i].Score.ToString();
                TopList[i].Name.text = users[i].Name;
                TopList[i].Avatar.mainTexture = users[i].Avatar.Texture;
                // Tournament rows hide the league badge, which ProfileTopScreen shows.
                TopList[i].League.SetActive(false);
            }
    }
    private void Update()
    {
        if (_updateTrack != GameData.Tournament.UpdateTrack)
        {
            _updateTrack = GameData.Tournament.UpdateTrack;
            TopUpdate(_isWorld ? GameData.Tournament.World : GameData.Tournament.Friends);
            UserScore.Avatar.mainTexture = Engine.User.Avatar.Texture;
            UserScore.Name.text =  Engine.User.Name;
            UserScore.Score.text = GameData.Tournament.Score.ToString();
            // The place text uses the world or friends place, depending on the active tab.
            UserPlace.text = Localization.Get("lng_tour_you")+" №" + (_isWorld ? GameData.Tournament.PlaceTostring() : GameData.Tournament.FriendsPlaceTostring());
        }
    }

    public void StartChalange()
    {
        // Fish are deducted and the attempt is counted before the challenge is generated. When
        // fish are short, the not-enough-fish window opens and nothing changes.
        if (Engine.Fish.Value < GameData.Tournament.Price)
        {
            UI.ShowWindow("NotEnoughFishWindow", false);
            return;
        }
        else
        {
            Engine.Fish.Value -= GameData.Tournament.Price;
            GameData.Tournament.Attempt++;
        }

        GameData.Tournament.StartNewChalange();
        // Challenges use a fixed 6×6 board and start at challenge index 0.
        Battle.TargetWidth = 6;
        Battle.TargetHeight = 6;
        GameData.Tournament.ChalangeIndex = 0;
        Battle.Type = GameType.Chalange;
        UI.ShowScreen("GameScreen");
    }
}
