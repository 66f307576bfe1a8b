// The start of the game outside Unity: registers the project data and scenes, opens the logo scene (which loads
// Start_Rings, whose SceneContext creates the ProjectContext, whose Kernel enters Start_Rings), then runs frames at about 30 a second. Lines typed on standard input stand for the
// player (see README); `quit` or the end of the input stops it (after the scene being entered is ready).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        const float FrameSeconds = 1f / 30f;

        public static int Main(string[] args)
        {
            var lines = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true };
            // (Ctrl+C quits between two frames, as the quit destroys the scenes' objects)
            bool interrupted = false;
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; interrupted = true; };

            Game.Start(Game.RepoRoot(), logos: true);
            reader.Start();
            var clock = Stopwatch.StartNew();
            var player = new Player();
            while (!EngineLoop.QuitRequested)
            {
                if (interrupted) Application.Quit();
                else if (player.Idle && lines.TryTake(out var line)) player.Execute(line);
                else if (player.Idle && lines.IsCompleted && player.Settled) Application.Quit();
                EngineLoop.RunFrame(FrameSeconds);
                player.Frame();
                var wait = (int)(FrameSeconds * 1000 - clock.ElapsedMilliseconds);
                if (wait > 0) Thread.Sleep(wait);
                clock.Restart();
            }
            Zaltanix.Server.GameServer.Stop();
            return 0;
        }
    }
}
