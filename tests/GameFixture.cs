using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ObdaVel.Server;
using strange.extensions.context.impl;
using strange.extensions.injector.impl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityHost;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: TestCollectionOrderer("ObdaVel.Tests.GameLast", "ObdaVel.Tests")]

namespace ObdaVel.Tests
{
    /// <summary>
    /// The whole program as a user meets it: the server stand-in on this machine (host.json pointed at it), the player's scenes
    /// from MainRoot, a guest login, the Lobby. Booted once; every job test starts and ends in the Lobby.
    /// </summary>
    public class Game : IDisposable
    {
        public const string GuestButton = "LoginRoot/Layer_Root/LoginPanel/Login_Btn/Guest";
        public const string LobbyPanel = "LobbyRoot/Layer_Root/Lobby_Layer_Root/Lobby_Panel";

        public readonly ServerState Server;

        public Game()
        {
            int httpPort = Frames.FreePort();
            Server = ServerHost.Start(httpPort, Frames.FreePort(), Frames.FreePort());
            string assets = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../Assets"));
            Host.Setup(assets);
            // A fresh data folder (PlayerPrefs, downloads) with the shipped settings, as on a new phone.
            string data = Path.Combine(Path.GetTempPath(), "obdavel-tests-" + Guid.NewGuid().ToString("N"));
            foreach (string file in Directory.GetFiles(Path.Combine(assets, "StreamingAssets"), "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(data, "StreamingAssets", file.Substring(Path.Combine(assets, "StreamingAssets").Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            // The shipped host.json names the player's ports; this run's servers listen on free ones.
            string hostJson = Path.Combine(data, "StreamingAssets", "Config", "host.json");
            File.WriteAllText(hostJson, File.ReadAllText(hostJson).Replace("127.0.0.1:18080", "127.0.0.1:" + httpPort));
            Application.DataDir = data;
            Host.Start();
            Login();
        }

        /// <summary>From the Login scene: the guest button, then the Lobby.</summary>
        public void Login()
        {
            Assert.True(Frames.Until(() => Host.Find(GuestButton) != null), "the login panel's guest button never showed");
            Click(GuestButton);
            Assert.True(Frames.Until(() => Host.Find(LobbyPanel) != null, 20), "the Lobby never showed after the guest login");
            HallPops.Pass(this);
        }

        /// <summary>What the context of the scene root at that path has bound to T (a model, a service), under that name if one is given.</summary>
        public static T Model<T>(string root, object name = null)
        {
            ContextView view = Host.Find(root).GetComponents<ContextView>().First();
            return (T)((InjectionBinder)((MVCSContext)view.context).injectionBinder).GetInstance(typeof(T), name);
        }

        public GameObject Find(string path)
        {
            return Host.Find(path);
        }

        /// <summary>Clicks the object at that path, as a finger does, once it is there.</summary>
        public void Click(string path)
        {
            Assert.True(Frames.Until(() => Host.Find(path) != null), "nothing to click at " + path);
            Assert.True(PointerInput.Click(Host.Find(path)), "the click on " + path + " reached no handler");
        }

        public void Dispose()
        {
            ServerHost.Stop();
        }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<Game>
    {
    }

    /// <summary>The game's collection runs after the others, which drive pieces of the program on their own.</summary>
    public class GameLast : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> collections)
        {
            return collections.OrderBy(c => c.DisplayName.Contains("game") ? 1 : 0).ThenBy(c => c.DisplayName);
        }
    }
}
