// Stand-in for the Unity engine (UnityEngine.dll): Social API with no sign-in service behind it:
// authentication, achievements and scores all answer false.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Unity's ILocalUser also has profile fields, friends and more Authenticate overloads; this
    /// one keeps only these two members.
    /// </summary>
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    sealed class LocalUser : ILocalUser
    {
        public void Authenticate(Action<bool> callback) => callback?.Invoke(false);
        public bool authenticated => false;
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback?.Invoke(false);
        public static void ReportScore(long score, string board, Action<bool> callback) => callback?.Invoke(false);
        public static void ShowAchievementsUI() => Debug.Log("Social.ShowAchievementsUI: no sign-in service");
        public static void ShowLeaderboardUI() => Debug.Log("Social.ShowLeaderboardUI: no sign-in service");
    }
}
