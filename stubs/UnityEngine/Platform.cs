// Stand-in for Unity's device and platform services (Unity engine): SystemInfo describes this machine, Network.player
// is the loopback address, Social has a local user who is not signed in, and the Android Java bridge (there is no
// Android here) answers every call with a default value and logs it. Written for this project.
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ShowAchievementsUI();
    }
}

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceModel { get { return "Linux host (" + RuntimeInformation.OSArchitecture + ")"; } }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
        public static string deviceUniqueIdentifier
        {
            get
            {
                using (var sha = SHA1.Create())
                {
                    var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                    return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
                }
            }
        }
    }

    public static class Social
    {
        sealed class LocalUser : ILocalUser
        {
            public string userName { get { return ""; } }
            public string id { get { return ""; } }
            public bool authenticated { get { return false; } }
        }

        sealed class LocalPlatform : ISocialPlatform
        {
            readonly LocalUser user = new LocalUser();
            public ILocalUser localUser { get { return user; } }
            public void ShowAchievementsUI() { Debug.Log("Social: ShowAchievementsUI (no social platform here)"); }
        }

        public static ISocialPlatform Active { get; set; } = new LocalPlatform();
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
    }

    public struct NetworkPlayer
    {
        public string ipAddress { get { return "127.0.0.1"; } }
        public string externalIP { get { return "127.0.0.1"; } }
    }

    public static class Network
    {
        public static NetworkPlayer player { get { return new NetworkPlayer(); } }
    }

    public class AndroidJavaObject : IDisposable
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        protected static T Answer<T>(string what)
        {
            Debug.Log("Android Java bridge (no Android here): " + what + " -> default");
            if (typeof(T) == typeof(string)) return (T)(object)"";
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(what);
            return default(T);
        }

        public T Call<T>(string methodName, params object[] args) { return Answer<T>(className + "." + methodName); }
        public void Call(string methodName, params object[] args) { Answer<object>(className + "." + methodName); }
        public T GetStatic<T>(string fieldName) { return Answer<T>(className + "." + fieldName); }
        public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(className + "." + methodName); }
        public void CallStatic(string methodName, params object[] args) { Answer<object>(className + "." + methodName); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
