using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ToyBox.Tests
{
    /// <summary>
    /// The game server stand-in, started in-process once for all tests (asset bundles on 8888 when it is free),
    /// and the player started against it on a PlayerPrefs file of its own.
    /// </summary>
    public static class TestServer
    {
        static readonly object gate = new object();
        static readonly string prefsDir = Path.Combine(Path.GetTempPath(), "toybox-tests-" + Environment.ProcessId);
        static GameServer.Server server;
        static readonly HttpClient http = new HttpClient();

        public static int ApiPort { get; private set; }
        public static int BundlePort { get; private set; }
        public static string ApiUrl => "http://127.0.0.1:" + ApiPort + "/";

        public static void EnsureStarted()
        {
            lock (gate)
            {
                if (server != null) return;
                try { server = GameServer.Server.Start(ApiPort = FreePort(0), BundlePort = FreePort(8888)); }
                catch (HttpListenerException) { server = GameServer.Server.Start(ApiPort = FreePort(0), BundlePort = FreePort(0)); } // 8888 taken after all
                AppDomain.CurrentDomain.ProcessExit += (s, e) => { server.Dispose(); try { Directory.Delete(prefsDir, true); } catch (IOException) { } };
            }
        }

        /// <summary>A PlayerPrefs file that does not exist yet.</summary>
        public static string NewPrefs()
        {
            Directory.CreateDirectory(prefsDir);
            return Path.Combine(prefsDir, Guid.NewGuid().ToString("N") + ".json");
        }

        /// <summary>A new user on the server, its uuid saved in a new PlayerPrefs file that PlayerPrefs now uses.</summary>
        public static (string prefs, string uuid, string token) NewUser()
        {
            var uuid = Guid.NewGuid().ToString();
            using var created = JsonDocument.Parse(Post("user/create", JsonSerializer.Serialize(new { uuid })));
            var prefs = NewPrefs();
            PlayerPrefs.FilePath = prefs;
            PlayerPrefs.SetString("uuid", uuid);
            return (prefs, uuid, created.RootElement.GetProperty("action").GetProperty("auth_token").GetString());
        }

        /// <summary>Player.Start against the server (a new player unless prefsPath holds a saved one); returns what it printed.</summary>
        public static string StartPlayer(string prefsPath = null)
        {
            EnsureStarted();
            return Player.Start(ApiUrl, prefsPath ?? NewPrefs());
        }

        /// <summary>Calls the server directly, as the game would (for setting up a user's state).</summary>
        public static string Post(string endpoint, string actionJson)
        {
            EnsureStarted();
            var body = new StringContent("{\"action\":" + actionJson + ",\"common\":{}}", Encoding.UTF8, "application/json");
            return http.PostAsync(ApiUrl + endpoint, body).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>The preferred port when it is free, else any free one.</summary>
        public static int FreePort(int preferred)
        {
            try
            {
                var probe = new TcpListener(IPAddress.Loopback, preferred);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                return port;
            }
            catch (SocketException) { return FreePort(0); }
        }
    }
}
