using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ObdaVel.Server;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObdaVel.Tests
{
    /// <summary>Runs the engine stand-in's frame loop for the tests.</summary>
    public static class Frames
    {
        /// <summary>Reads the server stand-in's state under its lock: its threads change that state while they answer.</summary>
        public static T OnServer<T>(Func<T> read)
        {
            lock (NetServer.Gate)
            {
                return read();
            }
        }

        /// <summary>Runs frames until the condition (read under the server's lock) holds; false when it still fails after the given real time.</summary>
        public static bool Until(Func<bool> condition, double seconds = 10)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!OnServer(condition))
            {
                if (watch.Elapsed.TotalSeconds > seconds)
                {
                    return false;
                }
                EngineLoop.RunFrame();
                Thread.Sleep(2);
            }
            return true;
        }

        /// <summary>Runs frames until the condition holds, and fails the test saying what never happened.</summary>
        public static void Expect(Func<bool> condition, string what, double seconds = 10)
        {
            Assert.True(Until(condition, seconds), what);
        }

        public static void Run(int count)
        {
            for (int i = 0; i < count; i++)
            {
                EngineLoop.RunFrame();
            }
        }

        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    /// <summary>The exceptions the program logs (a throwing handler or message, as the engine logs it) while this is alive.</summary>
    public sealed class LoggedExceptions : IDisposable
    {
        public readonly List<string> All = new List<string>();

        public LoggedExceptions()
        {
            UnityEngine.Debug.MessageLogged += OnLogged;
        }

        private void OnLogged(string text, string stack, LogType type)
        {
            if (type == LogType.Exception)
            {
                All.Add(text + "\n" + stack);
            }
        }

        public void Dispose()
        {
            UnityEngine.Debug.MessageLogged -= OnLogged;
        }
    }
}
