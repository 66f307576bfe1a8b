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
        // A task that enters another scene once it runs, as the boot's last task does.
        class TaskEnterScene : Task
        {
            [Inject] zaltanix.kernel.Kernel kernel = null;
            public string sceneName;
            protected override void DoStart()
            {
                Complete();
                kernel.EnterScene(kernel.settings.GetSceneByName(sceneName));
            }
        }

        [Fact]
        public void BootRunsStartRingsTasksInOrderThenEntersTheNextScene()
        {
            Host.Game.Start(Host.Game.RepoRoot());
            EngineLoop.RegisterScene("Start_Rings", scene =>
            {
                Host.StartRings.Build(scene);
                var list = Object.FindObjectOfType<TaskList>();
                var enter = list.gameObject.AddComponent<TaskEnterScene>();
                enter.sceneName = "Game_Rings";
                list.tasks = list.tasks.Concat(new Task[] { enter }).ToArray();
            });

            Assert.True(EngineLoop.RunUntil(() => Log.Contains("Kernel: scene Game_Rings ready"), 100), string.Join("\n", Log));

            var tasks = Log.Where(l => l.StartsWith("Task ") || l.StartsWith("Kernel: entering")).ToList();
            Assert.Equal(new[]
            {
                "Kernel: entering scene Start_Rings",
                "Task started: TaskSetAspectRatio", "Task completed: TaskSetAspectRatio",
                "Task started: TaskInitControllers", "Task completed: TaskInitControllers",
                "Task started: TaskLoadObjectsPool", "Task completed: TaskLoadObjectsPool",
                "Task started: TaskEnterScene", "Task completed: TaskEnterScene",
                "Kernel: entering scene Game_Rings",
            }, tasks);
            Assert.Equal("Game_Rings", SceneManager.GetActiveScene().name);
            Assert.Equal("Game_Rings", ProjectContext.Instance.Container.Resolve<zaltanix.kernel.Kernel>().currentScene.sceneName);
            Assert.Equal(16f / 9f, ConfigGeneral.aspectRatio, 3);
        }

        [Fact]
        public void InstallerBindingIsInjectedIntoTaskThatThenDoesNotRunAgain()
        {
            Boot(() => Log.Contains("Kernel: scene Start_Rings ready"));
            var list = Object.FindObjectOfType<TaskList>();
            var task = list.GetComponent<zaltanix.game.TaskInitControllers>();
            var pooled = ProjectContext.Instance.Container.Resolve<Zaltanix.Frameworks.MVC.PooledByTypeController>();
            Assert.Same(pooled, typeof(zaltanix.game.TaskInitControllers).GetField("pooledByTypeController",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(task));
            Assert.True(task.dontRunAgain);

            Log.Clear();
            bool done = false;
            list.StartTasks(() => done = true);
            Assert.True(done);
            Assert.DoesNotContain("Task started: TaskInitControllers", Log);
            Assert.Contains("Task started: TaskSetAspectRatio", Log);
        }
    }
}
