// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms: the active social platform,
// its local user and score reports. Until a platform is activated, a local platform of this
// machine serves: a local player signs in, scores are kept per board in memory, and showing the
// board prints it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowLeaderboardUI();
    }

    /// <summary>A platform of this machine: one local player and boards kept in memory.</summary>
    public class LocalSocialPlatform : ISocialPlatform
    {
        sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }
            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                Stubs.SdkLog.Write("Social", "local player signed in");
                callback?.Invoke(true);
            }
        }

        readonly LocalUser user = new LocalUser();
        /// <summary>The best score reported to each board.</summary>
        public readonly Dictionary<string, long> Boards = new Dictionary<string, long>();

        public ILocalUser localUser => user;

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!user.authenticated) { callback?.Invoke(false); return; }
            Boards[board] = Boards.TryGetValue(board, out var best) ? Math.Max(best, score) : score;
            Stubs.SdkLog.Write("Social", "score " + score + " to " + board);
            callback?.Invoke(true);
        }

        public void ShowLeaderboardUI()
        {
            Console.WriteLine("[leaderboard] " + string.Join(", ", Boards.Select(kv => kv.Key + ": " + kv.Value)));
        }

        public void SignOut() { user.authenticated = false; }
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        internal static ISocialPlatform active;
        public static ISocialPlatform Active { get => active ??= new LocalSocialPlatform(); set => active = value; }
        public static ILocalUser localUser => Active.localUser;
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }
}
