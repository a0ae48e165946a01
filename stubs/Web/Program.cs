// Starts the stand-in for the outside hosts: dotnet run --project stubs/Web -- --port 8080
// (port 0 takes a free one). It prints the proxy address and runs until stopped (Ctrl+C or SIGTERM).
using System;

namespace StubWeb
{
    static class Program
    {
        static void Main(string[] args)
        {
            int i = Array.IndexOf(args, "--port");
            WebServer server = WebServer.Start(i >= 0 ? int.Parse(args[i + 1]) : 8080);
            Console.WriteLine("proxy: " + server.ProxyAddress);
            server.WaitForShutdown();
        }
    }
}
