// Stand-in for the Google Analytics plug-in (CGoogleAnalytics): it keeps the hits it is given in
// memory, as plain strings in CGoogleAnalytics.Hits, and sends nothing. Hits look like
// "session:start", "event:eventCategory,eventLabel,eventAction,1", "appview:JongJong",
// "cd4=Stage3", "cm2=1".
using System.Collections.Generic;
using UnityEngine;

public class CGoogleAnalytics : MonoBehaviour
{
    /// <summary>Every hit kept so far, oldest first (shared by all instances).</summary>
    public static readonly List<string> Hits = new List<string>();

    public readonly Tracker analytics = new Tracker();

    public class Tracker
    {
        public void TrackSession(bool start) { Hits.Add(start ? "session:start" : "session:end"); }

        public void TrackEvent(string category, string label, string action, int value)
        {
            Hits.Add("event:" + category + "," + label + "," + action + "," + value);
        }

        public void TrackAppview(string name) { Hits.Add("appview:" + name); }

        public void SetCustomDimension(int index, string value) { Hits.Add("cd" + index + "=" + value); }

        public void SetCustomMetric(int index, int value) { Hits.Add("cm" + index + "=" + value); }
    }
}
