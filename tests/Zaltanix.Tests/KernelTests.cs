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
            Boot(() => Log.Contains("Kernel: scene Game_Rings ready"), 100);

            var tasks = Log.Where(l => l.StartsWith("Task ") || l.StartsWith("Kernel: entering")).ToList();
            Assert.Equal(new[]
            {
                "Kernel: entering scene Start_Rings",
                "Task started: TaskSetAspectRatio", "Task completed: TaskSetAspectRatio",
                "Task started: TaskInitControllers", "Task completed: TaskInitControllers",
                "Task started: TaskLoadObjectsPool", "Task completed: TaskLoadObjectsPool",
                "Task started: TaskWaitStartRingsReady", "Task completed: TaskWaitStartRingsReady",
                "Task started: TaskEnterGame",
                "Kernel: entering scene Game_Rings",
                "Task completed: TaskEnterGame",
            }, tasks);
            Assert.Equal("Game_Rings", SceneManager.GetActiveScene().name);
            Assert.Equal("Game_Rings", ProjectContext.Instance.Container.Resolve<zaltanix.kernel.Kernel>().currentScene.sceneName);
            Assert.Equal(16f / 9f, ConfigGeneral.aspectRatio, 3);
        }

        [Fact]
        public void InstallerBindingIsInjectedIntoTaskThatThenDoesNotRunAgain()
        {
            Boot(() => Log.Contains("Task completed: TaskInitControllers"));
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
