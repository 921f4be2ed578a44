// Stand-in for the Google Analytics plugin (GoogleAnalyticsV4): sessions, events and screens are logged.
using UnityEngine;

public class GoogleAnalyticsV4
{
    public static GoogleAnalyticsV4 instance = new GoogleAnalyticsV4();

    public void StartSession()
    {
        Debug.Log("Analytics: start session");
    }

    public void StopSession()
    {
        Debug.Log("Analytics: stop session");
    }

    /// <summary>
    /// Nothing is sent, unlike the plugin, which sends the event to Google Analytics.
    /// </summary>
    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Debug.Log("Analytics: event " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
    }

    public void LogScreen(string title)
    {
        Debug.Log("Analytics: screen " + title);
    }
}
