// Stand-in for the sign-in and leaderboard service (GooglePlayGames.PlayGamesPlatform). The service
// cannot be had here: Activate makes this Social's active platform, its local user signs in unless
// SignInFails is set, and what is reported or shown is recorded and printed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        /// <summary>Setting: sign-in is refused.</summary>
        public static bool SignInFails;
        /// <summary>Scores and achievement progress reported, as "score 12 BOARD" or "achievement ID 100".</summary>
        public static readonly List<string> Reported = new List<string>();
        /// <summary>The service's screens shown: "leaderboard" or "achievements".</summary>
        public static readonly List<string> Shown = new List<string>();

        static PlayGamesPlatform()
        {
            EngineHost.Resetting += () =>
            {
                Instance = null;
                SignInFails = false;
                Reported.Clear();
                Shown.Clear();
            };
        }

        public static PlayGamesPlatform Instance { get; private set; }

        readonly User user = new User();

        public ILocalUser localUser => user;

        public static PlayGamesPlatform Activate()
        {
            Instance = Instance ?? new PlayGamesPlatform();
            Social.Active = Instance;
            return Instance;
        }

        public void SignOut()
        {
            user.authenticated = false;
            EngineHost.Print("PlayGames: signed out");
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Record(Reported, "achievement " + achievementID + " " + progress);
            callback(user.authenticated);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Record(Reported, "score " + score + " " + board);
            callback(user.authenticated);
        }

        public void ShowLeaderboardUI()
        {
            Record(Shown, "leaderboard");
        }

        public void ShowAchievementsUI()
        {
            Record(Shown, "achievements");
        }

        static void Record(List<string> list, string entry)
        {
            list.Add(entry);
            EngineHost.Print("PlayGames: " + entry);
        }

        class User : ILocalUser
        {
            public bool authenticated { get; set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = !SignInFails;
                EngineHost.Print("PlayGames: sign-in " + (authenticated ? "ok" : "failed"));
                callback(authenticated);
            }
        }
    }
}
