// The player's side of the host: runs the typed lines (see README) and knows when the game has settled (the Kernel
// finished entering its last scene).
using System;
using System.Globalization;
using UnityEngine;

namespace Host
{
    public class Player
    {
        float waitUntil;
        int scenesEntering;
        float settleDeadline = 120f;

        public Player()
        {
            Debug.logged += (text, type) =>
            {
                if (text.StartsWith("Kernel: entering scene")) scenesEntering++;
                else if (text.StartsWith("Kernel: scene ") && text.EndsWith(" ready")) scenesEntering--;
            };
        }

        public bool Idle { get { return Time.unscaledTime >= waitUntil; } }
        /// <summary>No scene is being entered (or it has taken past the deadline).</summary>
        public bool Settled { get { return scenesEntering <= 0 && Time.frameCount > 2 || Time.unscaledTime > settleDeadline; } }

        public void Frame() { }

        public void Execute(string line)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return;
            switch (parts[0].ToLowerInvariant())
            {
                case "quit":
                    Application.Quit();
                    break;
                case "wait":
                    waitUntil = Time.unscaledTime + float.Parse(parts.Length > 1 ? parts[1] : "1", CultureInfo.InvariantCulture);
                    break;
                default:
                    Console.WriteLine("Unknown command: " + line);
                    break;
            }
        }
    }
}
