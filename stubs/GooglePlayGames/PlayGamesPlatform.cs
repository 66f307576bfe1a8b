// Stand-in for GooglePlayGames (Google Play Games plugin): no Google service here; signing in succeeds on the next
// frame as a local player, and the achievements screen is only logged. Written for this project.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public enum UIStatus { Valid = 1, InternalError = -2, NotAuthorized = -3, UserClosedUI = -6 }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static PlayGamesPlatform instance;
        bool authenticated;

        static PlayGamesPlatform() { EngineLoop.onReset += () => instance = null; }

        public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

        public static PlayGamesPlatform Activate()
        {
            Debug.Log("[PlayGames] activated");
            return Instance;
        }

        public void Authenticate(Action<bool> callback)
        {
            Debug.Log("[PlayGames] sign-in: signed in as " + GetUserDisplayName() + " (" + GetUserId() + ")");
            EngineLoop.After(0f, () =>
            {
                authenticated = true;
                if (callback != null) callback(true);
            });
        }

        public bool IsAuthenticated() { return authenticated; }
        public string GetUserId() { return "local_player"; }
        public string GetUserDisplayName() { return "Player"; }

        public void ShowAchievementsUI(Action<UIStatus> callback)
        {
            var status = authenticated ? UIStatus.Valid : UIStatus.NotAuthorized;
            Debug.Log("[PlayGames] achievements screen (" + status + ")");
            if (callback != null) EngineLoop.After(0f, () => callback(status));
        }
    }
}
