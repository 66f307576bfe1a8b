// The engine is one static world: tests run one at a time, each from a fresh engine and its own PlayerPrefs file.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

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
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            Environment.SetEnvironmentVariable("ZALTANIX_SERVER_PORT", ((System.Net.IPEndPoint)probe.LocalEndpoint).Port.ToString());
            probe.Stop();
            logged = (text, type) => Log.Add(text);
            Debug.logged += logged;
        }

        /// <summary>Boots the game as the host does and runs frames until the condition holds.</summary>
        protected void Boot(Func<bool> until, int maxFrames = 600)
        {
            Host.Game.Start(Host.Game.RepoRoot());
            Assert.True(EngineLoop.RunUntil(until, maxFrames), "not reached; log:\n" + string.Join("\n", Log));
        }

        public void Dispose()
        {
            Debug.logged -= logged;
            EngineLoop.Reset();
        }
    }
}
