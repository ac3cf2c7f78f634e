using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace KNmHtedaBD.Tests
{
    // Starts the stand-in back end under mono on a free port, and keeps what it writes.
    public class StandIn : IDisposable
    {
        static readonly string Exe = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/KNmHtedaWCF/bin/Debug/net48/KNmHtedaWCF.exe"));
        readonly List<string> lines = new List<string>();
        Process process;
        public string Address { get; private set; }

        public StandIn()
        {
            // Port 0 makes the system pick a free port. The listener is stopped so that mono can
            // bind that same port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Address = "localhost:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Start();
        }

        public void Start()
        {
            lock (lines) lines.Clear();
            process = Process.Start(new ProcessStartInfo("mono", Exe + " " + Address.Split(':')[1]) { RedirectStandardOutput = true });
            // The handler is attached before BeginOutputReadLine, so no line is missed. A null
            // Data marks the end of the stream and is not kept.
            process.OutputDataReceived += (s, e) => { lock (lines) { if (e.Data != null) lines.Add(e.Data); } };
            process.BeginOutputReadLine();
            Assert.True(WaitFor("listening"), "the stand-in did not start");
        }

        public void Restart()
        {
            process.Kill();
            process.WaitForExit();
            Start();
        }

        public bool WaitFor(string text)
        {
            // 100 tries with 100 ms pauses give about ten seconds. Any line kept since the last
            // Start counts as a match.
            for (int i = 0; i < 100; i++)
            {
                lock (lines) { if (lines.Any(l => l.Contains(text))) return true; }
                Thread.Sleep(100);
            }
            return false;
        }

        public KNmHteda Login(string user = "ana")
        {
            KNmHteda server = new KNmHteda();
            server.Set_Appserver(Address, "KNmHtedaWCF");
            // Login must succeed, otherwise the assertion fails here. The caller owns the returned
            // client and disposes it.
            Assert.Equal(0, server.ProgramLogin(new object[] { user, "secret" }, out object data, out string error));
            return server;
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
        }
    }
}
