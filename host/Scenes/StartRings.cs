// Start_Rings, the boot scene: its camera and the boot tasks, run by the Kernel in this order.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using zaltanix.game;
using zaltanix.game.ui;
using zaltanix.kernel;
using zaltanix.taskmanager;
using Zaltanix.Core.Game.Utils.Pools;
using Zaltanix.Rings.Gameplay;
using Zaltanix.Rings.Kernel;
using Zenject;

namespace Host
{
    public static partial class StartRings
    {
        public static void Build(Scene scene)
        {
            var context = Host.Build.Object("SceneContext");
            context.AddComponent<SceneContext>().Installers.Add(context.AddComponent<Zaltanix.Messaging.DIMessageBusInstaller>());
            var camera = Host.Build.Object("CameraStart").AddComponent<Camera>();
            camera.tag = "MainCamera";
            var pool = Host.Build.Object("ObjectsPool").AddComponent<GameObjectPool>();
            Host.Build.Object("SceneControllerStart");
            var canvas = Host.Build.Object("Canvas");
            canvas.AddComponent<RectTransform>();
            canvas.AddComponent<Canvas>();
            // the debug game editor's menus (CG_DEBUG build)
            Host.Build.Object("GameEditorRegister").AddComponent<GameEditorRegister>();
            var splash = Host.Build.Wire(Host.Build.Object("SplashScreen", canvas.transform).AddComponent<SplashScreen>());

            var tasks = Host.Build.Object("Tasks");
            var list = tasks.AddComponent<TaskList>();
            var boot = new List<Task>
            {
                Host.Build.Add<TaskSetAspectRatio>(tasks, ("cameraStart", camera)),
                tasks.AddComponent<TaskInitControllers>(),
                Host.Build.Add<TaskLoadObjectsPool>(tasks, ("pool", pool),
                    ("pooledPrefabModels", new GameObjectPool.PooledPrefabModel[0]),
                    ("pooledPrefabNameModels", new TaskLoadObjectsPool.PooledPrefabNameModel[0]),
                    ("pooledPrefabTypes", new TaskLoadObjectsPool.PooledPrefabNameModel[0])),
            };
            AddGameBootTasks(tasks, boot);
            boot.Add(tasks.AddComponent<TaskWaitStartRingsReady>());
            boot.Add(Host.Build.Add<TaskEnterGame>(tasks, ("splashScreen", splash)));
            list.tasks = boot.ToArray();
        }

        // The boot tasks that load the player's data, with the game's scenes (host/Scenes/GameRings.cs).
        static partial void AddGameBootTasks(GameObject tasks, List<Task> boot);
    }
}
