// Registers what Unity would hold as project data: the ProjectContext prefab (the Kernel and the project-wide
// installers) and the scenes, each as a builder.
using System.IO;
using System.Linq;
using UnityEngine;
using zaltanix.authentication;
using zaltanix.converter;
using zaltanix.corebase;
using Zaltanix.Core.Analytics;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Core.Game.Utils;
using Zaltanix.Events;
using Zaltanix.Game.Installers;
using Zaltanix.Zombies.Installers;
using zaltanix.game;
using zaltanix.kernel;
using zaltanix.localpushnotification;
using Zaltanix.Frameworks.MVC;
using Zaltanix.Messaging;
using Zaltanix.Rings.Config;
using Zenject;

namespace Host
{
    public static partial class Game
    {
        public static readonly SceneModel[] Scenes =
        {
            new SceneModel { id = 0, sceneName = "Start_Rings" },
            new SceneModel { id = 1, sceneName = "Game_Rings" },
            new SceneModel { id = 2, sceneName = "Tower_Rings" },
            new SceneModel { id = 3, sceneName = "Battle_Rings" },
        };

        /// <summary>The folder holding Zaltanix.sln, found upwards from the working folder or from the host's own folder.</summary>
        public static string RepoRoot()
        {
            foreach (var start in new[] { Directory.GetCurrentDirectory(), System.AppContext.BaseDirectory })
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                    if (File.Exists(Path.Combine(dir.FullName, "Zaltanix.sln"))) return dir.FullName;
            throw new FileNotFoundException("Zaltanix.sln not found above " + Directory.GetCurrentDirectory());
        }

        /// <summary>
        /// Starts the game server's and the chat service's stand-ins on this machine (or plays against those of a running
        /// host), registers the project data and scenes with the engine, then creates the ProjectContext, which wakes the
        /// Kernel; or, as the started program does, opens the logo scene, whose end loads Start_Rings and so the ProjectContext.
        /// </summary>
        public static ProjectContext Start(string repoRoot, bool logos = false)
        {
            EngineLoop.ResourcesFolder = Path.Combine(repoRoot, "001_Zaltanix", "Resources");
            // a second host on the port of a running one plays against its server (another player of the same game)
            try { Zaltanix.Server.GameServer.Start(zaltanix.coreserver.CoreServerSettings.ServerPort(), Path.Combine(EngineLoop.ResourcesFolder, "Data")); }
            catch (System.Net.HttpListenerException) { Debug.Log("GameServer: port " + zaltanix.coreserver.CoreServerSettings.ServerPort() + " in use: playing against the server there"); }
            EngineLoop.onReset -= Zaltanix.Server.GameServer.Stop;
            EngineLoop.onReset += Zaltanix.Server.GameServer.Stop;
            // the chat service beside it (Photon's one service for every player): a second host chats through the first one's
            int chatPort;
            if (!int.TryParse(System.Environment.GetEnvironmentVariable("ZALTANIX_CHAT_PORT"), out chatPort)) chatPort = zaltanix.coreserver.CoreServerSettings.ServerPort() + 1;
            try { ExitGames.Client.Photon.Chat.ChatServiceLink.Serve(chatPort); }
            catch (System.Net.HttpListenerException) { ExitGames.Client.Photon.Chat.ChatServiceLink.Reach(chatPort); }
            EngineLoop.RegisterResource("ProjectContext", BuildProjectContext);
            EngineLoop.RegisterScene(Logos.SceneName, Logos.Build);
            EngineLoop.RegisterScene("Start_Rings", StartRings.Build);
            var scenesRegistered = false;
            RegisterGameScenes(ref scenesRegistered);
            if (!scenesRegistered) EngineLoop.RegisterScene("Game_Rings", EmptyScene);
            CharacterViews.Register();
            Views.RegisterBossViews();
            DesignerTools.Register();
            if (!logos) return ProjectContext.Instance;
            UnityEngine.SceneManagement.SceneManager.LoadScene(Logos.SceneName);
            return null;
        }

        static Object BuildProjectContext()
        {
            var go = new GameObject("ProjectContext");
            go.SetActive(false);
            var settings = Build.Asset<KernelSettings>(("scenes", Scenes.ToArray()));
            var kernel = Build.Add<Kernel>(go, ("settings", settings));
            Build.Add<AudioController>(go, ("soundSource", go.AddComponent<AudioSource>()), ("musicSource", go.AddComponent<AudioSource>()));
            var notifications = go.AddComponent<LocalPushNotificationApi>();
            var pooled = go.AddComponent<PooledByTypeController>();
            go.AddComponent<DIMessageBusInstaller>();
            Build.Add<DIRingsKernelInstaller>(go, ("settings", settings), ("kernel", kernel), ("notificationApi", notifications),
                ("gameSettings", Build.Asset<GameSettings>()));
            // the designers' switch: the tutorial runs for a new player unless ZALTANIX_TUTORIAL=off
            Build.Add<RingsGameConfigInstaller>(go, ("ringsGameConfigInstaller", Build.Asset<RingsGameConfig>(("TutorialDisabled", System.Environment.GetEnvironmentVariable("ZALTANIX_TUTORIAL") == "off"))));
            Build.Add<DIControllerInstaller>(go, ("pooledByTypeController", pooled));
            go.AddComponent<DIAssetProviderInstaller>();
            Build.Add<DIAnalyticsInstaller>(go, ("settings", Build.Asset<AnalyticsSettings>()));
            go.AddComponent<DIAuthenticationSystemInstaller>();
            Build.Add<DIColorLibraryInstaller>(go, ("colorLibrary", Build.Asset<ColorLibrary>()));
            go.AddComponent<DICurrencyConverterInstaller>();
            Build.Add<DIEventSystemInstaller>(go, ("inputModule", go.AddComponent<FilteredInputModule>()));
            AddGameInstallers(go);
            go.AddComponent<ProjectContext>();
            return go;
        }

        // The game's scene builders and project-wide installers (host/Scenes/GameRings.cs, host/ProjectInstallers.cs) join
        // through these; host.csproj keeps them out of the build until the boot they make can reach the main menu.
        static partial void RegisterGameScenes(ref bool registered);
        static partial void AddGameInstallers(GameObject go);

        /// <summary>A scene with its context and an empty task list, while the game's scenes cannot be built yet.</summary>
        static void EmptyScene(UnityEngine.SceneManagement.Scene scene)
        {
            var context = Build.Object("SceneContext");
            context.AddComponent<SceneContext>().Installers.Add(context.AddComponent<DIMessageBusInstaller>());
            Build.Object("Tasks").AddComponent<zaltanix.taskmanager.TaskList>();
        }
    }
}
