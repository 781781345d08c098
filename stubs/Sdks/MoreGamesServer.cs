// Stand-in for the studio's more-games server (APIUrl.MORE_GAMES_URL and MORE_GAMES_IMAGE_URL):
// a small static HTTP server on 127.0.0.1 serving the files of a folder (by default MoreGamesServer/
// beside the build output: common/more.php is the list, common/images/ the images). Point the WWW
// host mapping (EngineHost.HostMap) at its Address.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

public sealed class MoreGamesServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    readonly string root;

    MoreGamesServer(string root, int port)
    {
        this.root = root;
        Address = "127.0.0.1:" + port;
        listener.Prefixes.Add("http://" + Address + "/");
        listener.Start();
        Task.Run(Serve);
    }

    /// <summary>"127.0.0.1:port".</summary>
    public string Address { get; }

    /// <summary>Serves a folder on a free port of 127.0.0.1.</summary>
    public static MoreGamesServer Start(string root = null)
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return new MoreGamesServer(root ?? Path.Combine(AppContext.BaseDirectory, "MoreGamesServer"), port);
    }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception)
            {
                return;
            }
            string file = Path.Combine(root, context.Request.Url.AbsolutePath.TrimStart('/'));
            if (File.Exists(file))
            {
                byte[] body = File.ReadAllBytes(file);
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
            }
            else
            {
                context.Response.StatusCode = 404;
            }
            context.Response.Close();
        }
    }

    public void Dispose()
    {
        listener.Close();
    }
}
