/*
 * Calls SSHMode.createSSHConnection directly, with a temporary home folder and an ssh client path
 * chosen for each test, and checks its result and side effects. With the ssh script from Stubs,
 * the call should create home/alice/tst under STUB_SERVER_ROOT and add the host to known_hosts. A
 * user name starting with '-' must be refused before any client runs. A client that hangs, exits
 * 255 or is absent must give false.
 */
using System.IO;
using SSHChannel;
using Xunit;

namespace Client.Tests
{
    /// <summary>SSHMode.createSSHConnection against the ssh stand-in.</summary>
    public class SSHModeTests
    {
        [Fact]
        public void SafeCallMakesTheFolderOnTheServerAndRecordsTheHost()
        {
            string home = Helpers.TempDir("sshhome") + "/";
            string server = Helpers.TempDir("server");
            // STUB_SERVER_ROOT is set for the whole process, and the server folder is expected
            // under it.
            System.Environment.SetEnvironmentVariable("STUB_SERVER_ROOT", server);

            Assert.True(SSHMode.createSSHConnection("alice", "127.0.0.1", home + ".ssh/", Path.Combine(Helpers.Stubs, "ssh"), home));

            Assert.True(Directory.Exists(Path.Combine(server, "home/alice/tst")));
            Assert.Contains("127.0.0.1", File.ReadAllText(home + ".ssh/known_hosts"));
        }

        [Fact]
        public void UserReadAsAnOptionIsRefusedAndNothingStarts()
        {
            string home = Helpers.TempDir("sshhome") + "/";
            string marker = Path.Combine(home, "started");
            string client = Path.Combine(home, "client");
            // The client only touches a marker file, so the marker's presence shows whether it was
            // ever started.
            File.WriteAllText(client, "#!/bin/sh\ntouch '" + marker + "'\n");
            Helpers.Sh("chmod +x '" + client + "'");

            Assert.False(SSHMode.createSSHConnection("-oProxyCommand=x", "127.0.0.1", home + ".ssh/", client, home));
            Assert.False(File.Exists(marker));
        }

        [Theory]
        [InlineData("exec sleep 60")] // waits for a password: stopped after 30 s
        [InlineData("exit 255")] // login failed
        [InlineData(null)] // no client at that path
        public void FailedClientGivesFalseThoughTheHostIsRecorded(string script)
        {
            string home = Helpers.TempDir("sshhome") + "/";
            Directory.CreateDirectory(home + ".ssh");
            // known_hosts already lists the host, so the false result comes from the client alone.
            File.WriteAllText(home + ".ssh/known_hosts", "127.0.0.1 stub-host-key\n");
            string client = home + "client";
            // null leaves no file at the client path.
            if (script != null)
            {
                File.WriteAllText(client, "#!/bin/sh\n" + script + "\n");
                Helpers.Sh("chmod +x '" + client + "'");
            }

            Assert.False(SSHMode.createSSHConnection("alice", "127.0.0.1", home + ".ssh/", client, home));
        }
    }
}
