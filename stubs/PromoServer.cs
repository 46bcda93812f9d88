// Stand-in for the promo-config server (ads.example). It listens on 127.0.0.1 only and answers
// /adz/_call.php?game=ID with that game's record from promo.txt (fields joined by "###": id,
// market URL, picture as host/path, ad network, mode, delay, frequency, home ad 0/1; "{host}" is
// this server's own host:port; game 8 answers short), an unknown game with 404, and serves the
// blank picture promo.png.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public static class PromoServer
{
    static string host;

    /// <summary>Starts the server once and returns its address, e.g. "http://127.0.0.1:5050/".</summary>
    public static string Start()
    {
        if (host == null)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            host = "127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://" + host + "/");
            listener.Start();
            Task.Run(() => Serve(listener));
        }
        return "http://" + host + "/";
    }

    static async Task Serve(HttpListener listener)
    {
        while (true)
        {
            HttpListenerContext context = await listener.GetContextAsync();
            string path = context.Request.Url.AbsolutePath, folder = AppContext.BaseDirectory;
            byte[] body = null;
            if (path == "/adz/_call.php")
            {
                string record = File.ReadLines(Path.Combine(folder, "promo.txt")).FirstOrDefault(line => line.Split("###")[0] == context.Request.QueryString["game"]);
                body = record == null ? null : Encoding.UTF8.GetBytes(record.Replace("{host}", host));
            }
            else if (path == "/promo.png")
            {
                body = File.ReadAllBytes(Path.Combine(folder, "promo.png"));
            }
            context.Response.StatusCode = body == null ? 404 : 200;
            if (body != null) await context.Response.OutputStream.WriteAsync(body);
            context.Response.Close();
        }
    }
}
