// Stand-in for Unity's immediate-mode GUI (GUI, GUISkin, GUIStyle) and the Social API with its UnityEngine.SocialPlatforms interfaces.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public class GUIStyle
    {
        public int fontSize;
    }

    public class GUISkin : Object
    {
        public GUIStyle button = new GUIStyle(), label = new GUIStyle();
    }

    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
        public static Color color = Color.white;
        public static bool enabled = true;
        // What the current OnGUI pass drew, in order (host-side view; cleared by BeginPass).
        public static readonly List<string> labels = new List<string>();
        public static readonly List<string> buttons = new List<string>();

        static GUI() { Host.OnReset += () => { skin = new GUISkin(); color = Color.white; enabled = true; BeginPass(); }; }

        // Called by the frame loop when an OnGUI pass begins.
        public static void BeginPass() { labels.Clear(); buttons.Clear(); }

        /// <summary>
        /// Only records the text for the host to read back after the pass; nothing is drawn, unlike
        /// Unity, which renders the label.
        /// </summary>
        public static void Label(Rect position, string text) { labels.Add(text); }
        public static bool Button(Rect position, string text) => Button(position, text, skin.button);
        /// <summary>
        /// The style argument is ignored and nothing is drawn, unlike Unity; the button returns
        /// true only when a point queued by Host.Click lies inside position, and it then clears
        /// that point so buttons drawn later in the same pass see no click.
        /// </summary>
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            buttons.Add(text);
            Vector2? click = Host.PendingClick;
            if (!enabled || click == null || !position.Contains(click.Value)) return false;
            Host.PendingClick = null;
            return true;
        }
    }

    public static class Social
    {
        static ISocialPlatform active;
        static Social() { Host.OnReset += () => active = null; }
        public static ISocialPlatform Active { get => active ??= new LocalSocialPlatform(); set => active = value; }
        public static ILocalUser localUser => Active.localUser;
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void LoadAchievements(Action<IAchievement[]> callback) => Active.LoadAchievements(callback);
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
        bool hidden { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    // The default platform: no social service behind it, so the user never signs in and every report fails.
    public class LocalSocialPlatform : ISocialPlatform
    {
        class LocalUser : ILocalUser
        {
            readonly LocalSocialPlatform platform;
            public LocalUser(LocalSocialPlatform p) { platform = p; }
            public string userName => "";
            public bool authenticated => false;
            public void Authenticate(Action<bool> callback) => platform.Authenticate(this, callback);
        }
        public LocalSocialPlatform() { localUser = new LocalUser(this); }
        public ILocalUser localUser { get; }
        public void Authenticate(ILocalUser user, Action<bool> callback) { callback?.Invoke(false); }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback?.Invoke(false); }
        public void LoadAchievements(Action<IAchievement[]> callback) { callback?.Invoke(new IAchievement[0]); }
        public void ShowAchievementsUI() { }
        public void ShowLeaderboardUI() { }
    }
}
