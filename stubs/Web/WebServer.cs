// Stand-in for every outside host the code names: one loopback HTTP server that the phone's network
// (HttpClient.DefaultProxy, WebRequest.DefaultWebProxy) uses as its proxy, so requests arrive in absolute
// form with the host names the code has, and are routed on that host; https ones come through a CONNECT
// tunnel (Tunnel.cs).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace StubWeb
{
    public sealed class WebServer : IDisposable
    {
        static readonly string[] WeiboHosts = { "api.t.sina.com.cn", "api.weibo.cn", "weibo.com" };
        readonly WebApplication app;

        public int Port { get; private set; }
        public string ProxyAddress { get { return "http://127.0.0.1:" + Port; } }

        WebServer(WebApplication app, int port)
        {
            this.app = app;
            Port = port;
        }

        /// <summary>
        /// Starts listening on 127.0.0.1 at the port, or at a free one when it is 0.
        /// </summary>
        public static WebServer Start(int port = 0)
        {
            X509Certificate2 certificate = Tunnel.NewCertificate(WeiboHosts);
            WebApplicationBuilder builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions());
            builder.WebHost.UseKestrelCore().ConfigureKestrel(o => o.Listen(IPAddress.Loopback, port,
                l => l.Use(next => connection => Tunnel.Handle(connection, next, certificate))));
            WebApplication app = builder.Build();
            app.Run(Route);
            app.StartAsync().GetAwaiter().GetResult();
            string address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            WebServer server = new WebServer(app, new Uri(address).Port);
            File.WriteAllText(Tunnel.TrustFile(server.Port), certificate.ExportCertificatePem());
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => File.Delete(Tunnel.TrustFile(server.Port));
            return server;
        }

        static Task Route(HttpContext context)
        {
            if (WeiboHosts.Contains(context.Request.Host.Host.ToLowerInvariant()))
                return Weibo.Handle(context);
            return DealSites.Handle(context);
        }

        /// <summary>
        /// Blocks until the process is told to stop (Ctrl+C or SIGTERM), then stops the server.
        /// </summary>
        public void WaitForShutdown()
        {
            app.WaitForShutdown();
        }

        public void Dispose()
        {
            app.StopAsync().GetAwaiter().GetResult();
            app.DisposeAsync().AsTask().GetAwaiter().GetResult();
        }
    }
}
