using System.Collections.Generic;
using UnityEngine;
using Xunit;
using zaltanix.taskmanager;
using Zaltanix.Messaging;
using Zenject;

namespace Zaltanix.Tests
{
    public class MessageBusTests : EngineTest
    {
        [Fact]
        public void KernelEventReachesProjectAndSceneSubscribersUntilUnsubscribedOrSceneEnds()
        {
            Boot(() => Log.Contains("Kernel: scene Game_Rings ready"));
            var kernel = ProjectContext.Instance.Container.Resolve<zaltanix.kernel.Kernel>();
            var projectBus = ProjectContext.Instance.Container.Resolve<IMessageBus>();
            var sceneBus = Object.FindObjectOfType<SceneContext>().Container.Resolve<IMessageBus>();
            Assert.NotSame(projectBus, sceneBus);

            var project = new List<string>();
            var scene = new List<string>();
            System.Action<IMessageBusEvent> onProject = e => project.Add(((LoadingEndEvent)e).scene);
            projectBus.Subscribe<LoadingEndEvent>(onProject);
            sceneBus.Subscribe<LoadingEndEvent>(e => scene.Add(((LoadingEndEvent)e).scene));

            sceneBus.Notify(new LoadingEndEvent { scene = "from scene" });
            Assert.Equal(new[] { "from scene" }, project);
            Assert.Equal(new[] { "from scene" }, scene);

            System.Func<int> entered = () => Log.FindAll(l => l == "Kernel: scene Game_Rings ready").Count;
            kernel.EnterScene(kernel.settings.GetSceneByName("Game_Rings"));
            RunUntil(() => entered() == 2);
            Assert.Equal(new[] { "from scene", "Game_Rings" }, project);
            Assert.Equal(new[] { "from scene" }, scene);

            projectBus.UnSubscribe<LoadingEndEvent>(onProject);
            kernel.EnterScene(kernel.settings.GetSceneByName("Game_Rings"));
            RunUntil(() => entered() == 3);
            Assert.Equal(new[] { "from scene", "Game_Rings" }, project);
        }
    }
}
