// Stand-in for the real DROPS web API server: the entry point (API and notification hub on one 127.0.0.1 port, optional probe port).
using System;
using System.IO;
using System.Threading;
using Microsoft.Owin.Hosting;
using Owin;

namespace DropsApi
{
    /// <summary>
    /// DropsApi.exe &lt;port&gt; [--data DIR] [--seed FILE] [--proxy-port P2]
    /// Serves the DROPS API and the SignalR hub (/signalr) on http://127.0.0.1:&lt;port&gt;/ (also reachable
    /// as localhost), keeps its data in DIR (default: a "data" folder beside the exe), seeded from FILE
    /// (default: seed.json beside the exe), and with --proxy-port answers the connectivity probe on
    /// 127.0.0.1:P2 for clients started with http_proxy=http://127.0.0.1:P2.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string exeDir = AppDomain.CurrentDomain.BaseDirectory;
            string dataDir = Path.Combine(exeDir, "data");
            string seedPath = Path.Combine(exeDir, "seed.json");
            int port = 0;
            int proxyPort = 0;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) dataDir = args[++i];
                else if (args[i] == "--seed" && i + 1 < args.Length) seedPath = args[++i];
                else if (args[i] == "--proxy-port" && i + 1 < args.Length && int.TryParse(args[++i], out proxyPort)) { }
                else if (port == 0 && int.TryParse(args[i], out port)) { }
                else
                {
                    port = 0;
                    break;
                }
            }
            if (port <= 0 || port > 65535 || proxyPort < 0 || proxyPort > 65535)
            {
                Console.Error.WriteLine("Usage: mono DropsApi.exe <port> [--data DIR] [--seed FILE] [--proxy-port P2]");
                return 2;
            }

            var store = new Store(seedPath, Path.GetFullPath(dataDir));
            var api = new Api(store, port);
            var options = new StartOptions();
            options.Urls.Add($"http://127.0.0.1:{port}/");
            options.Urls.Add($"http://localhost:{port}/");
            using (WebApp.Start(options, app =>
            {
                app.MapSignalR();
                app.Run(api.Handle);
            }))
            {
                Console.WriteLine($"DROPS API stand-in on http://127.0.0.1:{port}/ (hub at /signalr), data in {Path.GetFullPath(dataDir)}");
                if (proxyPort > 0)
                {
                    ProbeListener.Start(proxyPort);
                    Console.WriteLine($"Connectivity probe (http_proxy) on http://127.0.0.1:{proxyPort}/");
                }
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }
    }
}
