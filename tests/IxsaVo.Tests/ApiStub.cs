/*
 * Starts the API server as a child process under mono on a free loopback port, with its data kept
 * under the given folder. It waits until the server answers, then saves that address as the
 * program's server setting and routes other web traffic through a second free port passed to the
 * same process. Construct it before any code that reads those settings; Dispose ends the process.
 */
using IxsaVo.Common;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace IxsaVo.Tests
{
    /// <summary>
    /// Runs the web API stand-in (stubs/DropsApi) on free ports with its own data folder, and
    /// points the program's server setting and the connectivity probe's proxy at it.
    /// </summary>
    public sealed class ApiStub : IDisposable
    {
        private readonly Process _process;
        public int Port { get; }
        public string BaseUrl => "http://127.0.0.1:" + Port + "/";

        public ApiStub(string dataFolder)
        {
            Port = FreePort();
            int probePort = FreePort();
            string exe = Path.Combine(RepoRoot(), "stubs", "DropsApi", "bin", "Debug", "net48", "DropsApi.exe");
            _process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + Port + " --data \"" + Path.Combine(dataFolder, "api") + "\" --proxy-port " + probePort)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            });
            // Polls every 200 ms, up to 100 times (about 20 seconds); if the server never answers,
            // the constructor goes on anyway.
            for (int i = 0; i < 100 && !Answers(); i++) Thread.Sleep(200);
            CommonMethods.SaveAppSettings("127.0.0.1", Port.ToString());
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + probePort, true, new[] { @"127\.0\.0\.1", "localhost" });
        }

        private bool Answers()
        {
            try
            {
                using (var client = new WebClient())
                    client.DownloadString(BaseUrl + "files/none");
                return true;
            }
            catch (WebException ex)
            {
                // An HTTP error such as a 404 for the unknown file still proves the server is
                // listening; only a failure with no response means it is not up yet.
                return ex.Response != null;
            }
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static string RepoRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs"))) dir = dir.Parent;
            return dir.FullName;
        }

        public void Dispose()
        {
            try { _process.Kill(); } catch { }
            _process.Dispose();
        }
    }
}
