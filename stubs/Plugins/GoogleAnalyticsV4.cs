// Stand-in for the Google Analytics v4 plug-in (GoogleAnalyticsV4). It sends nothing: each event
// and screen is recorded as one log line.
using UnityEngine;

public class GoogleAnalyticsV4
{
    /// <summary>Never null, so the game can reach it before any scene object exists.</summary>
    public static readonly GoogleAnalyticsV4 instance = new GoogleAnalyticsV4();

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Record("Event " + eventCategory + "/" + eventAction + "/" + eventLabel + "/" + value);
    }

    public void LogScreen(string title)
    {
        Record("Screen " + title);
    }

    private void Record(string line)
    {
        Debug.Log("GoogleAnalytics: " + line);
    }
}
