// The host's part: what the Unity player does for the game. It points the settings at this machine, builds the
// Main scene, runs the frame loop, and stands in for the screen and the touch: it prints the log and reads typed
// lines (tree, click <path>, type <path> <text>, frames <n>, quit).
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace UnityHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Host.Setup(args.Length > 0 ? args[0] : null);
            Host.Start();
            BlockingCollection<string> lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    lines.Add(line);
                }
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            while (!EngineLoop.QuitRequested && !lines.IsCompleted)
            {
                string line;
                if (lines.TryTake(out line, (int)(EngineLoop.FrameSeconds * 1000)) && !Host.Command(line, Console.Out))
                {
                    break;
                }
                EngineLoop.RunFrame();
            }
            // The game's network and HTTP threads end with the process.
            Environment.Exit(0);
            return 0;
        }
    }
}
