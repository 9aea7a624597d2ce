// Stand-in for the real DROPS web API server: answers the client's connectivity probe (http://clients3.google.com/generate_204, sent through http_proxy) with 204.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DropsApi
{
    /// <summary>
    /// A tiny HTTP listener on 127.0.0.1 used as the client's http_proxy: whatever it is asked
    /// (in practice "GET http://clients3.google.com/generate_204"), it answers 204 No Content.
    /// </summary>
    public static class ProbeListener
    {
        public static void Start(int port)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            var thread = new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    ThreadPool.QueueUserWorkItem(_ => Answer(client));
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        private static void Answer(TcpClient client)
        {
            using (client)
            {
                try
                {
                    client.ReceiveTimeout = 5000;
                    NetworkStream stream = client.GetStream();
                    var request = new StringBuilder();
                    var buffer = new byte[4096];
                    while (request.Length < 65536 && !request.ToString().Contains("\r\n\r\n"))
                    {
                        int read = stream.Read(buffer, 0, buffer.Length);
                        if (read <= 0) break;
                        request.Append(Encoding.ASCII.GetString(buffer, 0, read));
                    }
                    // The request is read only to log its first line: any method or URL gets 204
                    // here, whereas a real http_proxy forwards the request to the named host and
                    // relays its answer.
                    string requestLine = request.ToString().Split(new[] { "\r\n" }, StringSplitOptions.None)[0];
                    Console.WriteLine($"{DateTime.Now:HH:mm:ss} probe {requestLine} -> 204");
                    byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.1 204 No Content\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                    stream.Write(reply, 0, reply.Length);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("probe: " + ex.Message);
                }
            }
        }
    }
}
