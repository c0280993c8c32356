/*
 * Sends a "Match finished" analytics event, with the win flag and current difficulty, whenever
 * Game raises OnFinishMatch. It does so only when the NPA setting is 1; otherwise it only turns
 * user-tracking limits on. A single persistent instance subscribes, and it unsubscribes when
 * destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.Analytics;

public class AnalyticsManager : MonoBehaviour
{
    public static AnalyticsManager instance;
    // Use this for initialization

    void Start()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }

        // Duplicates return before this line, so only the surviving instance subscribes to the
        // match event.
        Game.OnFinishMatch += OnFinishMatch;
    }

    void OnFinishMatch(bool win)
    {
        // The tracking limit is set on every match end, so changing the setting takes effect at
        // the next match.
        UnityEngine.Analytics.Analytics.limitUserTracking = !(Settings.GetNPA() == 1);

        if (Settings.GetNPA() == 1)
        {
            Analytics.CustomEvent("Match finished", new Dictionary<string, object>() { { "wins", win }, { "difficulty", Progress.instance.Difficulty } });
        }
    }

    private void OnDestroy()
    {
        Game.OnFinishMatch -= OnFinishMatch;
    }
}
