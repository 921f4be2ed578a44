/*
 * Drives the whole game through GameTest helpers and checks app-level features: settings and
 * avatar choice saved to PlayerPrefs, the rate prompt, interstitial and promo ad timing, music and
 * effect playback, notifications, sharing, and protected saved values. Most tests call StartGame
 * more than once, and the asserts after a later call check what earlier play wrote to PlayerPrefs
 * and what was read back. Game time moves by SceneBuilder.Run and Host.RunFrame, and Log collects
 * the game's log lines for the asserts. Reflection reaches private members where a test must reset
 * or tamper with state.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using ProtectedSystem;
using UnityEngine;
using Xunit;

public class AppTests : GameTest
{
    /// <summary>
    /// Shows the named screen and takes T from UI.CurrentScreen right after, so it relies on
    /// ShowScreen making that screen current before it returns.
    /// </summary>
    static T Show<T>(string name) where T : Component
    {
        UI.ShowScreen(name);
        return UI.CurrentScreen.GetComponent<T>();
    }

    static bool Open(string window)
    {
        return UI.Windows.Any(w => w.Name == window);
    }

    static void NewProcess()
    {
        // Clears Engine's private static showedAds before each start of the promo test, so every
        // pass of its loop begins with the flag false, as a new process would; StartGame is not
        // relied on to reset it.
        typeof(Engine).GetField("showedAds", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
    }

    [Fact]
    public void SettingsAreSavedAppliedAndReadAtNextStart()
    {
        StartGame();
        var settings = Show<SettingsScreen>("SettingsScreen");
        SceneBuilder.Run(0.1f);
        settings.Sound.OnClick();
        settings.Music.OnClick();
        settings.Ads.OnClick();
        Assert.True(ASound.Current.EffectSource.mute && ASound.Current.MusicSource.mute);
        // The default of 1 makes a missing key read as 1, so the assert passes only if each toggle
        // wrote 0 for its key.
        Assert.Equal(new[] { 0, 0, 0 }, new[] { "sound", "music", "ads" }.Select(k => PlayerPrefs.GetInt(k, 1)));

        // The second StartGame reads the saved values: the toggles must come up off and both audio
        // sources muted without any click.
        StartGame();
        settings = Show<SettingsScreen>("SettingsScreen");
        Assert.Equal(new[] { false, false, false }, new[] { settings.Sound.value, settings.Music.value, settings.Ads.value });
        Assert.True(ASound.Current.EffectSource.mute && ASound.Current.MusicSource.mute);
    }

    [Fact]
    public void FreeAvatarIsChosenAndSavedLockedOneIsNot()
    {
        StartGame();
        var items = Show<ProfileScreen>("ProfileScreen").Items;
        // Item 0 starts selected and item 1 is free; items 4 and 9 are locked. Item 4's text shows
        // LNG_CHARACTER_5, so character keys count from one, and the description joins two keys
        // with a newline.
        Assert.True(items[0].Selected.activeSelf);
        Assert.False(items[1].Locked.activeSelf);
        Assert.True(items[4].Locked.activeSelf && items[9].Locked.activeSelf);
        Assert.Equal("LNG_CHARACTER_5\nlng_user_daily", items[4].Desc.text);

        var culture = CultureInfo.CurrentCulture;
        try
        {
            // The profile is saved under one locale and read back under another.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            // Two daily wins still don't unlock item 4: the click on it leaves it unselected and
            // logs Not access!, while item 1's choice is saved as 1 under "pa".
            Engine.User.DailyWins = 2;
            items[1].OnClick();
            Assert.True(items[1].Selected.activeSelf);
            Assert.False(items[0].Selected.activeSelf);
            Assert.Equal(1, PlayerPrefs.GetInt("pa"));
            items[4].OnClick();
            Assert.False(items[4].Selected.activeSelf);
            Assert.Contains("Log: Not access!", Log);

            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            // The restart under en-US must read back the avatar and the DailyWins written under
            // de-DE, with no log line starting with Exception.
            StartGame();
            Assert.Equal(1, Engine.User.Avatar.Id);
            Assert.Equal(2, Engine.User.DailyWins);
            Assert.DoesNotContain(Log, l => l.StartsWith("Exception"));
        }
        finally
        {
            // Restores the thread's culture so later tests don't run under the last one set here.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void RatePromptOpensOnThirdStartAndAnswersAreSaved()
    {
        // Two starts give no interstitial; on the third, ShowInterstitial returns true yet opens
        // the rate prompt instead, as no show interstitial line is logged.
        StartGame();
        StartGame();
        Assert.False(Engine.ShowInterstitial());
        StartGame();
        Assert.True(Engine.ShowInterstitial());
        Assert.True(Open("RateProposelWindow"));
        Assert.DoesNotContain(Log, l => l.Contains("show interstitial"));

        // Each answer overwrites "rate": later gives 3, no gives -1, rating gives -2 and opens the
        // store page by URL; with -2 saved, the next start shows no prompt.
        Engine.Instance.OnRateLater();
        Assert.Equal(3, PlayerPrefs.GetInt("rate"));
        Engine.Instance.OnRateNo();
        Assert.Equal(-1, PlayerPrefs.GetInt("rate"));
        Engine.Instance.OnRateApp();
        Assert.Equal(-2, PlayerPrefs.GetInt("rate"));
        Assert.Contains("Log: OpenURL: market://details?id=example-Bundle", Log);
        StartGame();
        Engine.ShowInterstitial();
        Assert.False(Open("RateProposelWindow"));
    }

    [Fact]
    public void InterstitialWaitsTenMinutesOnFirstStartThenTwoBetweenShows()
    {
        // Worked timeline from the first start: at 590 s no ad, at 600 s an ad shows; 110 s later
        // there is none, at 121 s one shows again, so the wait after a show lies between 110 and
        // 121 s.
        StartGame();
        Assert.False(Engine.ShowInterstitial());
        Host.RunFrame(590);
        Assert.False(Engine.ShowInterstitial());
        Host.RunFrame(10);
        Assert.True(Engine.ShowInterstitial());
        Assert.Contains(Log, l => l.Contains("AdMob: show interstitial"));
        Host.RunFrame(110);
        Assert.False(Engine.ShowInterstitial());
        Host.RunFrame(11);
        Assert.True(Engine.ShowInterstitial());
    }

    [Fact]
    public void PromoAdPlaysOnThirdAndFifthStartsOnlyThenHides()
    {
        // Seven starts, each after NewProcess; played records whether the promo is visible on the
        // stage screen, and it must be on for the third and fifth starts only. A shown promo must
        // hide after 0.4 s and stay hidden when the stage screen is opened again in the same
        // start; the "promoads" key ends at 4.
        var played = new bool[7];
        for (int i = 0; i < played.Length; i++)
        {
            NewProcess();
            StartGame();
            UI.ShowScreen("StageScreen");
            played[i] = Engine.Instance.PromoAds.gameObject.activeSelf;
            if (played[i])
            {
                SceneBuilder.Run(0.4f);
                Assert.False(Engine.Instance.PromoAds.gameObject.activeSelf);
                UI.ShowScreen("MainScreen");
                UI.ShowScreen("StageScreen");
                Assert.False(Engine.Instance.PromoAds.gameObject.activeSelf);
            }
        }
        Assert.Equal(new[] { false, false, true, false, true, false, false }, played);
        Assert.Equal(4, PlayerPrefs.GetInt("promoads"));
    }

    [Fact]
    public void EffectsPlayNowOrWhenDueAndMusicFadesAtTrackEnds()
    {
        StartGame();
        var music = ASound.Current.MusicSource;
        var track = music.clip;
        // The music starts mid fade-in, between 0.2 and 0.5 of full volume, and is at 1 after 2.5
        // s.
        Assert.True(music.isPlaying);
        Assert.InRange(music.volume, 0.2f, 0.5f);
        SceneBuilder.Run(2.5f);
        Assert.Equal(1f, music.volume);

        var effects = ASound.Current.EffectSource;
        // PlayEffect returns 0.5 for Win and the source has stopped 0.6 s later; an unknown name
        // returns 0 and logs a warning.
        Assert.Equal(0.5f, ASound.PlayEffect("Win"));
        Assert.True(effects.isPlaying);
        SceneBuilder.Run(0.6f);
        Assert.False(effects.isPlaying);
        Assert.Equal(0f, ASound.PlayEffect("Missing"));
        Assert.Contains("Warning: Effect not found", Log);

        // A scheduled effect waits for its time: still silent 0.9 s later, playing at 1.1 s.
        ASound.AddPlayEffect("Win", Time.time + 1);
        SceneBuilder.Run(0.9f);
        Assert.False(effects.isPlaying);
        SceneBuilder.Run(0.2f);
        Assert.True(effects.isPlaying);

        // Moves Time.time to 4 s short of the track length. Then: 1.5 s on, 2.5 s remain and the
        // volume is partway down; 3 s on, 0.5 s past the end, nothing plays; 1 s later a different
        // clip plays at low volume.
        Host.RunFrame(track.length - 4 - Time.time);
        SceneBuilder.Run(1.5f);
        Assert.InRange(music.volume, 0.1f, 0.9f);
        Assert.True(music.isPlaying);
        SceneBuilder.Run(3);
        Assert.False(music.isPlaying);
        SceneBuilder.Run(1);
        Assert.True(music.isPlaying);
        Assert.NotSame(track, music.clip);
        Assert.InRange(music.volume, 0.01f, 0.5f);
    }

    [Fact]
    public void NotificationFadesInThenOutAndHides()
    {
        StartGame();
        // Tweener value traced: at 0.1 s partway up, at 0.4 s full, at 1.5 s partway down, and by
        // 1.8 s the window has closed and its object is inactive.
        Notification.Show("Hello");
        var note = UI.Windows.OfType<Notification>().Single();
        Assert.Equal("Hello", note.Description.text);
        SceneBuilder.Run(0.1f);
        Assert.InRange(note.Tweener.value, 0.1f, 0.9f);
        SceneBuilder.Run(0.3f);
        Assert.Equal(1f, note.Tweener.value);
        SceneBuilder.Run(1.1f);
        Assert.InRange(note.Tweener.value, 0.1f, 0.9f);
        SceneBuilder.Run(0.3f);
        Assert.False(Open("Notification") || note.gameObject.activeSelf);
    }

    /// <summary>
    /// Stars set on stage 0 decide the share label: 0 gives empty text, 1 the one form, 4 the two
    /// form and 5 the more form. The shared level is stage 1's first, whose Id goes into the
    /// analytics event; one share completes the first reporter achievement but not the second, and
    /// ap_Share counts 1.
    /// </summary>
    [Theory]
    [InlineData(0, "")]
    [InlineData(1, "1 lng_share_star_one")]
    [InlineData(4, "4 lng_share_star_two")]
    [InlineData(5, "5 lng_share_star_more")]
    public void ShareFillsLabelsLogsAndCountsTheAchievement(int stars, string text)
    {
        StartGame();
        var levels = GameData.Game.Stages[0].Levels;
        for (int i = 0; i < stars; i++)
            levels[i].Star = true;
        Battle.Level = GameData.Game.Stages[1].Levels[0];
        var victory = SceneBuilder.Find("UI/Victory").GetComponent<VictoryScreen>();
        victory.OnShare();
        Assert.Equal(text, victory.ShareStars.text);
        Assert.Contains("Log: Share: ", Log);
        Assert.Contains("Log: Analytics: event App / Share / Level " + Battle.Level.Id + " / 1", Log);
        Assert.True(GameData.Achievements.Completed(FillshapeGPG.achievement_reporter));
        Assert.False(GameData.Achievements.Completed(FillshapeGPG.achievement_reporter_2));
        Assert.Equal(1, PlayerPrefs.GetInt("ap_Share"));
    }

    [Fact]
    public void ProtectedValuesAreSavedReadBackAndEditsAreCaught()
    {
        // StartGame leaves the daily bonus screen current, so its prize is collected before a
        // level is played.
        StartGame();
        UI.CurrentScreen.GetComponent<DailyBonusScreen>().CollectPrize();
        // Left by tournament tests: a winner spends no charges.
        GameData.Tournament.WinnerId = "";
        Battle.Type = GameType.Level;
        Battle.Level = GameData.Game.Stages[0].Levels[1];
        UI.ShowScreen("GameScreen");
        var battle = Battle.Instance;
        // Plays level 2: waits for the board to unlock, turns one help tower, undoes it, and after
        // 0.1 s both protected keys "fm" and "ch" exist.
        Assert.True(RunUntil(() => !Battle.IsLocked));
        battle.TowerHelp[0].OnClick();
        Assert.True(RunUntil(() => !Battle.IsLocked));
        battle.OnPlayerMoveBack();
        SceneBuilder.Run(0.1f);
        Assert.True(PlayerPrefs.HasKey("fm") && PlayerPrefs.HasKey("ch"));

        // Zero set in memory is not what the next start loads: Fish reads 20 again, as does
        // BackCharge.
        Engine.Fish.Value = 0;
        StartGame();
        Assert.Equal(20, Engine.Fish.Value);
        Assert.Equal(20, Battle.Instance.BackCharge.Value);

        // A hand-made nine-byte value and then a string that is not Base64 in "fm" each leave Fish
        // at 20 after a restart, so neither is accepted as the saved amount.
        PlayerPrefs.SetString("fm", Convert.ToBase64String(new byte[] { 255, 99, 0, 0, 0, 20, 0, 0, 0 }));
        StartGame();
        Assert.Equal(20, Engine.Fish.Value);
        PlayerPrefs.SetString("fm", "not a saved value");
        StartGame();
        Assert.Equal(20, Engine.Fish.Value);

        var p = new ProtectedParameter();
        p.Value = 300;
        Assert.True(p.IsValid);
        // Overwriting _value alone doesn't change Value, so Value is not taken from that field by
        // itself.
        typeof(ProtectedParameter).GetField("_value", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(p, 999);
        Assert.Equal(300, p.Value);
        // GetValue hands back the field's own array, so flipping the bits of its first byte
        // changes the stored copy; IsValid then turns false and a Parameter Cheat warning is
        // logged.
        var bytes = (byte[])typeof(ProtectedParameter).GetField("_bValue", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(p);
        bytes[0] ^= 0xFF;
        Assert.False(p.IsValid);
        Assert.Contains("Warning: Parameter Cheat", Log);
    }
}
