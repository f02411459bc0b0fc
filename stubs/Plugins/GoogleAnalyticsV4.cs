// Stand-in for the Google Analytics v4 plug-in (GoogleAnalyticsV4). It sends nothing: each event
// and screen is recorded in Logged and written as one log line.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4
{
    /// <summary>Never null, so the game can reach it before any scene object exists.</summary>
    public static readonly GoogleAnalyticsV4 instance = new GoogleAnalyticsV4();

    /// <summary>"Event category/action/label/value" and "Screen name", in call order.</summary>
    public readonly List<string> Logged = new List<string>();

    static GoogleAnalyticsV4()
    {
        EngineHost.ResetEvent += () => instance.Logged.Clear();
    }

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
        Logged.Add(line);
        Debug.Log("GoogleAnalytics: " + line);
    }
}
