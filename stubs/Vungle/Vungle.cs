// Stand-in for the Vungle Unity plug-in (ad SDK, not rebuilt): loadAd makes a placement available at once; playAd writes a console line and raises onAdFinishedEvent as a completed view. No network.
using System;
using System.Collections.Generic;

public class AdFinishedEventArgs : EventArgs
{
    public bool IsCompletedView { get; set; }
}

public static class Vungle
{
    private static readonly HashSet<string> _available = new HashSet<string>();
    private static bool _isSoundEnabled = true;

    public static event Action<string, AdFinishedEventArgs> onAdFinishedEvent;

    public static void init(string appId)
    {
    }

    public static void loadAd(string placementId)
    {
        _available.Add(placementId);
    }

    public static bool isAdvertAvailable(string placementId)
    {
        return _available.Contains(placementId);
    }

    public static void setSoundEnabled(bool isEnabled)
    {
        _isSoundEnabled = isEnabled;
    }

    /// <summary>
    /// Plays only a loaded placement; the view always counts as completed.
    /// </summary>
    public static void playAd(Dictionary<string, object> options, string placementId)
    {
        if (!_available.Remove(placementId))
        {
            Console.WriteLine("[Vungle] " + placementId + " not available; nothing played");
            return;
        }

        Console.WriteLine("[Vungle] ad " + placementId + " played" + (_isSoundEnabled ? "" : " (muted)"));
        Action<string, AdFinishedEventArgs> handler = onAdFinishedEvent;
        if (handler != null)
        {
            AdFinishedEventArgs args = new AdFinishedEventArgs();
            args.IsCompletedView = true;
            handler(placementId, args);
        }
    }
}
