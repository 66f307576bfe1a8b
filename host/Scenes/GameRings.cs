// Game_Rings, the island and its menus (scene id 1).
using UnityEngine;
using UnityEngine.SceneManagement;
using zaltanix.taskmanager;
using Zenject;

namespace Host
{
    public static class GameRings
    {
        public static void Build(Scene scene)
        {
            var context = Host.Build.Object("SceneContext");
            context.AddComponent<SceneContext>().Installers.Add(context.AddComponent<Zaltanix.Messaging.DIMessageBusInstaller>());
            Host.Build.Object("Tasks").AddComponent<TaskList>();
        }
    }
}
