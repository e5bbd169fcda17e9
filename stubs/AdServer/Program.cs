// Stand-in for the game's ad server: serves the files of a folder over HTTP on 127.0.0.1 (the ad
// list, its images, the settings text). In .json files "{base}" is replaced by the server's own
// URL, so the list's links point back at this server. Unknown paths get 404.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace AdServer
{
    public class Server
    {
        HttpListener _listener;
        string _folder;

        public string BaseUrl { get; private set; }

        public static Server Start(string folder, int port = 0)
        {
            Server server = new Server { _folder = Path.GetFullPath(folder) + Path.DirectorySeparatorChar };
            for (int attempt = 0; ; attempt++)
            {
                int p = port != 0 ? port : FreePort();
                server._listener = new HttpListener();
                server._listener.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try
                {
                    server._listener.Start();
                    server.BaseUrl = "http://127.0.0.1:" + p + "/";
                    break;
                }
                catch (HttpListenerException) when (port == 0 && attempt < 5)
                {
                }
            }
            new Thread(server.Serve) { IsBackground = true }.Start();
            return server;
        }

        public void Stop()
        {
            _listener.Close();
        }

        static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Reply(context);
                }
                catch (Exception)
                {
                    // The client went away mid-reply; nothing to do.
                }
            }
        }

        void Reply(HttpListenerContext context)
        {
            string local = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
            string path = Path.GetFullPath(Path.Combine(_folder, local));
            HttpListenerResponse response = context.Response;
            if (!path.StartsWith(_folder, StringComparison.Ordinal) || !File.Exists(path))
            {
                response.StatusCode = 404;
                response.Close();
                return;
            }
            byte[] body = File.ReadAllBytes(path);
            string ext = Path.GetExtension(path);
            if (ext == ".json")
            {
                body = Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(body).Replace("{base}", BaseUrl));
            }
            response.ContentType = ext == ".png" ? "image/png" : ext == ".json" ? "application/json" : "text/plain; charset=utf-8";
            response.Close(body, false);
        }
    }

    public static class Program
    {
        // Usage: AdServer [port]  (serves the www folder next to the program; 0 or none picks a free port)
        public static void Main(string[] args)
        {
            Server server = Server.Start(Path.Combine(AppContext.BaseDirectory, "www"), args.Length > 0 ? int.Parse(args[0]) : 0);
            Console.WriteLine(server.BaseUrl);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
