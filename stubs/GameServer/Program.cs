// Stand-in for the game's server: the console program (API port, asset-bundle port, users file from the arguments).
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int apiPort = args.Length > 0 ? int.Parse(args[0]) : 8080;
            int bundlePort = args.Length > 1 ? int.Parse(args[1]) : 8888;
            using (Server.Start(apiPort, bundlePort, args.Length > 2 ? args[2] : null))
            {
                Console.WriteLine($"GameServer listening on http://127.0.0.1:{apiPort}/ (asset bundles on http://localhost:{bundlePort}/)");
                // Runs until killed: a background job's stdin is /dev/null, so waiting for stdin to close would end at once.
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
