// The engine is one static world: tests run one at a time, each from a fresh engine and its own PlayerPrefs file.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using zaltanix.corebase;
using Zaltanix.Rings.Base;
using Zaltanix.Rings.UI;
using Zenject;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zaltanix.Tests
{
    public abstract class EngineTest : IDisposable
    {
        protected readonly List<string> Log = new List<string>();
        readonly Action<string, LogType> logged;

        protected EngineTest()
        {
            EngineLoop.Reset();
            PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "zaltanix-tests-" + Guid.NewGuid().ToString("N"), "prefs.json");
            // free ports for the game server and the chat service
            var probes = new[] { new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0), new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0) };
            foreach (var probe in probes) probe.Start();
            Environment.SetEnvironmentVariable("ZALTANIX_SERVER_PORT", ((System.Net.IPEndPoint)probes[0].LocalEndpoint).Port.ToString());
            Environment.SetEnvironmentVariable("ZALTANIX_CHAT_PORT", ((System.Net.IPEndPoint)probes[1].LocalEndpoint).Port.ToString());
            foreach (var probe in probes) probe.Stop();
            Environment.SetEnvironmentVariable("ZALTANIX_TUTORIAL", "off");
            logged = (text, type) => Log.Add(text);
            Debug.logged += logged;
        }

        /// <summary>Boots the game as the host does and runs frames until the condition holds.</summary>
        protected void Boot(Func<bool> until)
        {
            Host.Game.Start(Host.Game.RepoRoot());
            RunUntil(until);
        }

        /// <summary>Runs frames of 50 ms until the condition holds (the game server answers in real time, so each frame also
        /// lets a millisecond pass), failing after 30 s.</summary>
        protected void RunUntil(Func<bool> condition)
        {
            var clock = System.Diagnostics.Stopwatch.StartNew();
            while (!condition() && clock.Elapsed.TotalSeconds < 30)
            {
                EngineLoop.RunFrame(0.05f);
                System.Threading.Thread.Sleep(1);
            }
            Assert.True(condition(), "not reached; log:\n" + string.Join("\n", Log));
        }

        /// <summary>The player's touch on what the screen shows, waiting for it to appear.</summary>
        protected void Press(string name)
        {
            bool pressed = false;
            RunUntil(() => pressed || (pressed = Host.Player.Press(name)));
            EngineLoop.RunFrame(0.05f);
        }

        protected static bool Visible(TYPE_MENU menu)
        {
            var m = MenuProvider.GetMenu<BaseMenuUI>(menu);
            return m != null && m.uiElement.isVisible;
        }

        protected static RingsGameDynamicModel Player
        {
            get { return (RingsGameDynamicModel)ProjectContext.Instance.Container.ResolveId<IGameDynamicModel>("localplayer"); }
        }

        public void Dispose()
        {
            Debug.logged -= logged;
            EngineLoop.Reset();
        }
    }
}
