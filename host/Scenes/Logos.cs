// The logo scene (build index 0), which the started program opens first: LogosManager fades the company logo out over
// its blank background, then loads Start_Rings, whose SceneContext brings up the ProjectContext and its Kernel.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    public static class Logos
    {
        public const string SceneName = "Logos";

        public static void Build(Scene scene)
        {
            var canvas = Host.Build.UIObject("LogosCanvas", null);
            canvas.AddComponent<Canvas>();
            var bar = Host.Build.UIObject("LoadingBar", canvas.transform);
            Host.Build.Add<LogosManager>(canvas,
                ("bg", Host.Build.UIObject("Background", canvas.transform).AddComponent<Image>()),
                ("logo", Host.Build.UIObject("Logo", canvas.transform).AddComponent<Image>()),
                ("group", canvas.AddComponent<CanvasGroup>()), ("bar", bar),
                ("data", new[] { new LogsData { bg = Sprite.Create(new Texture2D(8, 8), new Rect(0, 0, 8, 8), Vector2.zero), activateLogo = true, fadeTime = 1f, fadeTarget = 0f } }));
        }
    }
}
