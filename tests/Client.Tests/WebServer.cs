/*
 * Launches a Python web server script on a loopback port with an accounts file and reaches it two
 * ways: HTTP form posts to Url, and command lines written to its standard input. The constructor
 * finds a free port by binding a listener to port 0, reading the port and releasing it for the
 * script. It then blocks until the script writes its first output line.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Client.Tests
{
    /// <summary>The web server stand-in (stubs/webserver.py) on a free port of 127.0.0.1.</summary>
    class WebServer : IDisposable
    {
        readonly Process process;
        public readonly int Port;
        public readonly string ServerRoot = Helpers.TempDir("server");

        public WebServer(string accounts)
        {
            // Port 0 makes the system pick a free port; the listener is stopped so the script can
            // bind the same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string file = Path.Combine(Helpers.TempDir("accounts"), "accounts");
            File.WriteAllText(file, accounts);
            var psi = new ProcessStartInfo("python3", "\"" + Path.Combine(Helpers.Stubs, "webserver.py") + "\" " + Port + " \"" + file + "\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            process = Process.Start(psi);
            process.StandardOutput.ReadLine();
        }

        public int Pid { get { return process.Id; } }

        public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

        /// <summary>Billing: marks an account paid, as only a test may.</summary>
        public void MarkPaid(string user)
        {
            process.StandardInput.WriteLine("paid " + user);
            process.StandardInput.Flush();
            // No reply is read back, so the short sleep gives the script time to act on the
            // command.
            System.Threading.Thread.Sleep(200);
        }

        public string Post(string page, string form)
        {
            using (var client = new WebClient())
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                return client.UploadString(Url + page, form);
            }
        }

        public void Dispose()
        {
            // Kill throws InvalidOperationException when the process has already exited;
            // swallowing it lets Dispose run after exit or twice.
            try { process.Kill(); } catch (InvalidOperationException) { }
        }
    }
}
