// Stand-in for the game's server: the HTTP listeners (the API on 127.0.0.1 and the asset-bundle host on localhost).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace GameServer
{
    /// <summary>
    /// The API answers POST {"action": {...}, "common": {...}} at /&lt;endpoint&gt; with
    /// {"common": {"code": "200"}, "action": {...}}; the bundle host serves the files under Bundles/ by path.
    /// </summary>
    public sealed class Server : IDisposable
    {
        readonly HttpListener api = new HttpListener();
        readonly HttpListener bundles = new HttpListener();
        readonly GameApi game;
        readonly string bundleRoot = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "Bundles"));

        Server(string usersPath) { game = new GameApi(Path.Combine(AppContext.BaseDirectory, "MasterData.json"), usersPath); }

        /// <summary>usersPath: a file that keeps the users between runs; null keeps them in memory only.</summary>
        public static Server Start(int apiPort = 8080, int bundlePort = 8888, string usersPath = null)
        {
            var server = new Server(usersPath);
            server.api.Prefixes.Add($"http://127.0.0.1:{apiPort}/");
            server.bundles.Prefixes.Add($"http://localhost:{bundlePort}/");
            server.bundles.Prefixes.Add($"http://127.0.0.1:{bundlePort}/");
            try
            {
                server.api.Start();
                server.bundles.Start();
            }
            catch (HttpListenerException)
            {
                server.Dispose(); // a port in use: free the other one too
                throw;
            }
            server.Serve(server.api, server.AnswerApi);
            server.Serve(server.bundles, server.AnswerBundle);
            return server;
        }

        public void Stop()
        {
            if (api.IsListening) api.Stop();
            if (bundles.IsListening) bundles.Stop();
        }

        public void Dispose()
        {
            Stop();
            api.Close();
            bundles.Close();
        }

        void Serve(HttpListener listener, Action<HttpListenerContext> answer)
        {
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = await listener.GetContextAsync(); }
                    catch (Exception) { return; } // stopped
                    try { answer(ctx); }
                    catch (Exception e) { Console.Error.WriteLine("GameServer: " + e.Message); }
                    finally { try { ctx.Response.Close(); } catch (Exception) { } }
                }
            });
        }

        void AnswerApi(HttpListenerContext ctx)
        {
            string endpoint = ctx.Request.Url.AbsolutePath.TrimStart('/');
            string body;
            using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            string json = ctx.Request.HttpMethod == "POST" ? game.Answer(endpoint, body) : GameApi.ErrorJson(GameApi.CODE_BAD_REQUEST, "POST only");
            Write(ctx.Response, 200, "application/json", Encoding.UTF8.GetBytes(json));
        }

        void AnswerBundle(HttpListenerContext ctx)
        {
            string path = Path.GetFullPath(Path.Combine(bundleRoot, Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).TrimStart('/')));
            if (ctx.Request.HttpMethod != "GET" || !path.StartsWith(bundleRoot + Path.DirectorySeparatorChar) || !File.Exists(path))
            {
                Write(ctx.Response, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
                return;
            }
            Write(ctx.Response, 200, path.EndsWith(".json") ? "application/json" : "application/octet-stream", File.ReadAllBytes(path));
        }

        static void Write(HttpListenerResponse response, int status, string contentType, byte[] data)
        {
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
        }
    }
}
