// Plain stand-ins for Unity's Social API, Google Play Games and Unity Ads, not the real services:
// no server is reached. The local player signs in at once, scores are kept in this process, and a
// placeholder ad is always ready; what they would show is written to the log.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class LocalUser
    {
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            Debug.Log("Signed in");
            // Calls back at once, before Authenticate returns. Unity's sign-in answers later.
            callback(true);
        }
    }

    public static class Social
    {
        public static LocalUser localUser { get; } = new LocalUser();
        internal static readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>>();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            scores.TryAdd(board, new List<long>());
            scores[board].Add(score);
            Debug.Log("Score " + score + " reported to " + board);
            callback(true);
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform { }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool IsReady() => true;
        public static void Show() => Debug.Log("Ad shown");
    }
}

namespace GooglePlayGames
{
    using UnityEngine;

    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
        public static void Activate() => Debug.Log("Play Games activated");
        public void ShowLeaderboardUI(string board) => Debug.Log("Leaderboard " + board + ": " + string.Join(", ", Social.scores.GetValueOrDefault(board, new List<long>())));
    }
}
