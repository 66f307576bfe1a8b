using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using zaltanix.kernel;
using zaltanix.taskmanager;
using Zenject;

namespace Zaltanix.Tests
{
    public class KernelTests : EngineTest
    {
        [Fact]
        public void BootRunsStartRingsTasksInOrderThenEntersTheGameScene()
        {
            Boot(() => Log.Contains("Kernel: scene Game_Rings ready"));

            var boot = Log.TakeWhile(l => l != "Kernel: entering scene Game_Rings").Where(l => l.StartsWith("Task ") || l.StartsWith("Kernel: entering")).ToList();
            var expected = new[] { "TaskSetAspectRatio", "TaskInitControllers", "TaskLoadObjectsPool", "TaskInitRegionChat", "TaskAuthenticate", "TaskLogin",
                "TaskInitWarehousesRings", "TaskInitVideoAds", "TaskInitInApps", "TaskInitPlayerLeveling", "TaskInitKongregate", "TaskChat", "TaskWaitStartRingsReady" }
                .SelectMany(t => new[] { "Task started: " + t, "Task completed: " + t });
            Assert.Equal(new[] { "Kernel: entering scene Start_Rings" }.Concat(expected).Concat(new[] { "Task started: TaskEnterGame" }), boot);
            Assert.Contains("Logged in to the game server as u1 (Player1001)", Log);
            Assert.True(Zaltanix.Rings.UI.MenuProvider.GetMenu<Zaltanix.Rings.UI.GameMenuUI>(Zaltanix.Rings.UI.TYPE_MENU.GameMenuUI).uiElement.isVisible);
            Assert.Equal("Game_Rings", SceneManager.GetActiveScene().name);
            Assert.Equal("Game_Rings", ProjectContext.Instance.Container.Resolve<zaltanix.kernel.Kernel>().currentScene.sceneName);
            Assert.Equal(16f / 9f, ConfigGeneral.aspectRatio, 3);
        }

        [Fact]
        public void RestartAcceptedStartsTheGameOverWithANewProjectContextAndLogsInAgain()
        {
            Boot(() => Log.Contains("Kernel: scene Game_Rings ready"));
            var first = ProjectContext.Instance;
            first.Container.Resolve<RestartManager>().Restart();
            Log.Clear();
            Assert.True(Host.Player.Press("acceptAlertButton"));
            RunUntil(() => Log.Contains("Kernel: scene Game_Rings ready"));
            Assert.NotSame(first, ProjectContext.Instance);
            Assert.Equal(new[] { "Task started: TaskRestartGame", "Task completed: TaskRestartGame", "Kernel: entering scene Start_Rings" },
                Log.Where(l => l.StartsWith("Kernel: entering") || l.Contains("TaskRestartGame")).Take(3));
            Assert.Contains("Logged in to the game server as u1 (Player1001)", Log);
        }

        [Fact]
        public void InstallerBindingIsInjectedIntoTaskThatThenDoesNotRunAgain()
        {
            Host.Game.Start(Host.Game.RepoRoot());
            EngineLoop.RunUntil(() => Log.Contains("Task completed: TaskInitControllers"), 10);
            var list = Object.FindObjectOfType<TaskList>();
            var task = list.GetComponent<zaltanix.game.TaskInitControllers>();
            var pooled = ProjectContext.Instance.Container.Resolve<Zaltanix.Frameworks.MVC.PooledByTypeController>();
            Assert.Same(pooled, typeof(zaltanix.game.TaskInitControllers).GetField("pooledByTypeController",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(task));
            Assert.True(task.dontRunAgain);

            Log.Clear();
            list.StartTasks();
            Assert.DoesNotContain("Task started: TaskInitControllers", Log);
            Assert.Contains("Task started: TaskSetAspectRatio", Log);
            Assert.Contains("Task started: TaskLoadObjectsPool", Log);
        }
    }
}
