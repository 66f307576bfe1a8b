// Stand-in for UnityEngine.Application, Screen and Camera (Unity engine): a Linux player with a 1920x1080 screen;
// Quit ends the host's frame loop; a camera keeps its values. Written for this project.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string version = "1.0.0";
        public static string identifier = "com.zaltanix.rings";
        public static string productName = "Rings";
        public static string companyName = "Zaltanix";
        public static string unityVersion { get { return "stand-in"; } }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string persistentDataPath { get { return System.IO.Path.GetDirectoryName(PlayerPrefs.FilePath); } }
        public static string streamingAssetsPath { get { return EngineLoop.ResourcesFolder; } }
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static int targetFrameRate = -1;
        public static bool runInBackground = true;
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
        public static void Quit() { EngineLoop.RequestQuit(); }
        public static void Quit(int exitCode) { EngineLoop.RequestQuit(); }
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7, Danish = 8, Dutch = 9,
        English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15, Greek = 16, Hebrew = 17, Icelandic = 19,
        Indonesian = 20, Italian = 21, Japanese = 22, Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27,
        Portuguese = 28, Romanian = 29, Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35,
        Thai = 36, Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42, Hungarian = 18
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
        public static float dpi = 96f;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
        public static bool fullScreen = true;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float orthographicSize = 5f;
        public bool orthographic;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = Color.black;
        float aspectField = -1f;

        public float aspect { get { return aspectField > 0f ? aspectField : (float)Screen.width / Screen.height; } set { aspectField = value; } }
        /// <summary>Projects a world point with this camera's transform, field of view (or orthographic size) and aspect: (0,0) bottom left, (1,1) top right, z the depth.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = transform.InverseTransformPoint(position);
            float halfHeight = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
            if (Mathf.Abs(halfHeight) < 1e-6f) halfHeight = 1e-6f;
            return new Vector3(0.5f + local.x / (2f * halfHeight * aspect), 0.5f + local.y / (2f * halfHeight), local.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
        public static Camera main
        {
            get
            {
                var cams = FindObjectsOfType<Camera>();
                return cams.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cams.FirstOrDefault();
            }
        }
    }
}
