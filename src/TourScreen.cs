/*
 * Tournament lobby that shows the fish balance, the last winner and a countdown, and handles
 * buying entry or earning fish from video ads. Update redraws each part only when its cached value
 * changes, and redraws the countdown once per second.
 */
using UnityEngine;
public class TourScreen : BaseScreen
{
    public const int TourPrice = 100;
    public UILabel WinnerName;
    public UITexture WinnerAvatar;
    public UILabel TourTime;
    public UILabel NotEnoughFish;
    public UILabel CurrentFish;

    private int _lastFish;
    private float _lastTime;
    private int _lastTour;
    public override void Show()
    {
        base.Show();
        // Setting these to -1 forces both fish and winner to redraw on the first Update.
        _lastFish = -1;
        // Starting at 1 makes the countdown draw on the first frame.
        _lastTime = 1;
        _lastTour = -1;
        NotEnoughFish.SetActive(!GameData.Tournament.Access);
        GoogleAnalyticsV4.instance.LogScreen("Online");
        Engine.ShowPromoAds();
    }

    public void Update()
    {
        if (_lastFish != Engine.Fish.Value)
        {
             _lastFish = Engine.Fish.Value;
             CurrentFish.text = _lastFish.ToString();
            // Below 100 fish the label shows how many are missing. For example, 30 fish gives
            // "70[F]".
            if(TourPrice>_lastFish)
                NotEnoughFish.text = Localization.Get("lng_tour_not_enough") + " " + (TourPrice - _lastFish) + "[F]";
            else
                NotEnoughFish.text = Localization.Get("lng_tour_price") + " " + TourPrice + "[F]";
        }

        if (_lastTour != GameData.Tournament.UpdateTrack)
        {
            _lastTour = GameData.Tournament.UpdateTrack;
            WinnerName.text = GameData.Tournament.WinnerName;
            WinnerAvatar.mainTexture = GameData.Tournament.WinnerAvatar.Texture;
        }

        _lastTime += Time.deltaTime;
        if (_lastTime >= 1)
        {
            _lastTime -= 1;
            // Splits the seconds left into h:mm:ss. For example, 3725 gives hours 1, minutes 2 and
            // seconds 5, shown as "1:02:05".
            int time = (int)(Engine.TournamentTimeLeft - Time.time);
            int minutes = time / 60;
            int hours = minutes / 60;
            minutes %= 60;
            time %= 60;
            TourTime.text = string.Format("{0}:{1:00}:{2:00}", hours, minutes, time);
        }
    }
    public void OnAddFish()
    {
        // AddFish is passed as the callback, and it adds 70 fish.
        Engine.ShowVideoAds(AddFish, VideoAdsEvent.Fish);
    }
    private void AddFish()
    {
        Engine.Fish.Value += 70;
    }
    public void OnAcceptAds()
    {
        GoogleAnalyticsV4.instance.LogEvent("Ads", "Accept", "Fish", 0);
    }
    public void OnRejectAds()
    {
        GoogleAnalyticsV4.instance.LogEvent("Ads", "Reject", "Fish", 0);
    }

    public void OnBliz() {
        UI.ShowScreen("BlizStartScreen");
        GoogleAnalyticsV4.instance.LogEvent("Game", "StartBliz", string.Empty, 0);
    }

    public void OnBuyTournament()
    {
        // Existing access opens the rankings for free. Otherwise entry costs TourPrice fish, and
        // the fish are deducted before the tournament starts.
        if(GameData.Tournament.Access)
            UI.ShowScreen("TournamentTopScreen");
        else  if (Engine.Fish.Value >= TourPrice)
        {
            Engine.Fish.Value -= TourPrice;
            GameData.Tournament.StartNewTournament();
            UI.ShowScreen("TournamentTopScreen");
            GoogleAnalyticsV4.instance.LogEvent("Game", "StartNewTournament", string.Empty, 0);
        }
        else
        {
            UI.ShowWindow("NotEnoughFishWindow", false);
        }
    }
}
