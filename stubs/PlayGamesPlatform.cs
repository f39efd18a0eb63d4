// Stand-in for Google Play Games (sign-in and leaderboard service): a social platform whose local
// user signs in, which keeps the best score per leaderboard and logs what it shows.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();
        public readonly Dictionary<string, long> BestScores = new Dictionary<string, long>();

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return this; } }
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            long best;
            if (!BestScores.TryGetValue(board, out best) || score > best) BestScores[board] = score;
            Debug.Log("Score " + score + " reported to " + board);
            callback(authenticated);
        }

        public void ShowLeaderboardUI(string leaderboardId) { Debug.Log("Leaderboard shown: " + leaderboardId); }
    }
}
