using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Tests
{
    /// <summary>
    /// A phone running the app as a user would: the phone host (stubs/PhoneHost) in a process of its own for
    /// each start, on an isolated store of its own (its XDG_DATA_HOME), its network pointed at stubs/Web,
    /// started here. Each command returns the screen the host printed after it.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        static readonly StubWeb.WebServer Web = StubWeb.WebServer.Start();
        readonly string data = Directory.CreateTempSubdirectory("tuan-phone").FullName;
        Process host;
        public string Screen { get; private set; }

        public string Start()
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, StandardInputEncoding = new UTF8Encoding(false), StandardOutputEncoding = Encoding.UTF8 };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "PhoneHost.dll"));
            start.ArgumentList.Add(Web.ProxyAddress);
            start.Environment["XDG_DATA_HOME"] = data;
            host = Process.Start(start);
            return Screen = Read();
        }

        /// <summary>Leaves the app (quit) and starts it again on the same store.</summary>
        public string Restart() { Do("quit"); host.WaitForExit(); return Start(); }

        public string Do(string command)
        {
            host.StandardInput.WriteLine(command);
            host.StandardInput.Flush();
            return Screen = Read();
        }

        string Read()
        {
            var screen = new StringBuilder();
            while (true)
            {
                var line = host.StandardOutput.ReadLineAsync();
                if (!line.Wait(TimeSpan.FromSeconds(60))) throw new TimeoutException(screen.ToString());
                if (line.Result == null || line.Result == "---") return screen.ToString();
                screen.AppendLine(line.Result);
            }
        }

        /// <summary>A file in the app's isolated store.</summary>
        public string StoreFile(string name)
        {
            return Path.Combine(Directory.GetDirectories(data, "AppFiles", SearchOption.AllDirectories).Single(), name);
        }

        /// <summary>Changes an XML file of the app's store (settings, database) before the next start reads it.</summary>
        public void Edit(string name, Action<XElement> edit)
        {
            var x = XElement.Load(StoreFile(name));
            edit(x);
            x.Save(StoreFile(name));
        }

        public void Dispose()
        {
            if (host != null && !host.HasExited) host.Kill();
            host?.WaitForExit();
        }
    }
}
