using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using B2Net;

namespace Client.Tests
{
    /// <summary>
    /// The folder of the tests as the client's install folder: a fresh database with the web
    /// account alice, the web server stand-in, the backup server and task folder stand-ins.
    /// </summary>
    class ClientFolder : InstallCopy, IDisposable
    {
        public readonly WebServer Web = new WebServer("alice secret 100000000\n");
        public readonly string Tasks = Helpers.TempDir("tasks");

        public ClientFolder(bool paid = true) : base(Application.StartupPath)
        {
            AddAccount("alice", "secret");
            UseWebServer(Web);
            typeof(Backup.core.Settings).GetField("strWebUrl", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, Web.Url);
            Environment.SetEnvironmentVariable("STUB_SERVER_ROOT", Web.ServerRoot);
            Environment.SetEnvironmentVariable("STUB_SERVER_ACCOUNT", "alice");
            Environment.SetEnvironmentVariable("TASKS_FOLDER", Tasks);
            if (paid)
                Web.MarkPaid("alice");
        }

        /// <summary>Starts the client as its Main does: the main window.</summary>
        public frmMain Start()
        {
            return Ui.Run(() =>
            {
                frmMain main = new frmMain();
                main.Show();
                return main;
            });
        }

        public void Dispose()
        {
            Web.Dispose();
        }
    }
}
