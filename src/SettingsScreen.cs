/*
 * Settings screen whose sound, music and ads toggles are loaded from PlayerPrefs (default on) and
 * saved back on every change. Both paths end in ApplySettings, which mutes the shared audio
 * sources.
 */
using UnityEngine;
public class SettingsScreen : BaseScreen
{
    public UIToggle Sound;
    public UIToggle Music;
    public UIToggle Ads;
    private bool _lastMusic;
    public override void Init()
    {
        base.Init();
        Sound.value = PlayerPrefs.GetInt("sound", 1) == 1;
        _lastMusic = PlayerPrefs.GetInt("music", 1) == 1;
        Music.value = _lastMusic;
        // In the full version the ads toggle is forced on and its collider is disabled, so it
        // cannot be clicked.
        if (!Engine.IsFull)
            Ads.value = PlayerPrefs.GetInt("ads", 1) == 1;
        else
        {
            Ads.value = true;
            Ads.GetComponent<Collider>().enabled = false;
        }
        ApplySettings();
    }
    public void OnValueUpdate()
    {
        // The analytics event fires only when music actually changes, even though all three values
        // are saved each time.
        if (_lastMusic != Music.value)
        {
            _lastMusic = Music.value;
            GoogleAnalyticsV4.instance.LogEvent("Settings", "Music", _lastMusic ? "On" : "Off", 1);
        }
        PlayerPrefs.SetInt("sound", Sound.value ? 1 : 0);
        PlayerPrefs.SetInt("music", Music.value ? 1 : 0);
        PlayerPrefs.SetInt("ads", Ads.value ? 1 : 0);
        PlayerPrefs.Save();
        ApplySettings();
    }
    private void ApplySettings()
    {
        ASound.Current.MusicSource.mute = !Music.value;
        ASound.Current.EffectSource.mute = !Sound.value;
    }
    public void OnShowAdPopup()
    {
        UI.ShowWindow("FullProposelWindow", false);
        GoogleAnalyticsV4.instance.LogEvent("Ads", "NoAds", "Show", 1);
    }
}
