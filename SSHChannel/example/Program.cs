using System;
using SSHChannel;

// Example: SSHExample <user> <server> <ssh client> <home folder>
// Starts the SSH client with HOME set to <home folder> and prints whether
// the client ran (no hang, no exit code 255) and <home folder>/.ssh/known_hosts exists afterwards.
class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 4)
        {
            Console.WriteLine("usage: SSHExample <user> <server> <ssh client> <home folder>");
            return 2;
        }
        string home = args[3].TrimEnd('/') + "/";
        bool connected = SSHMode.createSSHConnection(args[0], args[1], home + ".ssh/", args[2], home);
        Console.WriteLine("createSSHConnection: " + connected);
        return connected ? 0 : 1;
    }
}
