using System;
using System.Diagnostics;
using System.IO;

namespace SSHChannel
{
    public class SSHMode
    {
        public SSHMode()
        {
        }

        private static bool IsSafeArgument(String value)
        {
            // Null or empty values pass this check.
            if (String.IsNullOrEmpty(value))
            {
                return true;
            }
            // A leading dash would make the client read the value as an option instead of the user
            // or host.
            if (value.StartsWith("-"))
            {
                return false;
            }
            foreach (char ch in value)
            {
                // Values are joined into one argument string, so whitespace, quotes and
                // backslashes are refused to keep them from splitting the string or changing its
                // quoting.
                if (Char.IsWhiteSpace(ch) || ch == '"' || ch == '\'' || ch == '\\')
                {
                    return false;
                }
            }
            return true;
        }

        public static bool createSSHConnection(String LinuxUser, String activeServer, String SSHPath, String ExePath, String RSyncPath)
        {
            if (!IsSafeArgument(LinuxUser) || !IsSafeArgument(activeServer))
            {
                return false;
            }

            Process process = new Process();

            String remoteCommand = "\"mkdir ~/tst\"";
            // accept-new records an unknown host key without prompting, so the first login can run
            // with no window.
            String arguments = "-o StrictHostKeyChecking=accept-new " + LinuxUser + "@" + activeServer + " 'sh -c " + remoteCommand + "'";
            ProcessStartInfo startInfo = new ProcessStartInfo(ExePath);
            startInfo.UseShellExecute = false;
            // The bundled folder is appended last, so earlier PATH entries take precedence.
            string savedPath = process.StartInfo.EnvironmentVariables["PATH"];
            savedPath = savedPath + ";" + RSyncPath;

            try
            {
                startInfo.EnvironmentVariables["path"] = savedPath;
                startInfo.EnvironmentVariables["CYGWIN"] = "binmode tty";
                startInfo.EnvironmentVariables["TERM"] = "ansi";
                startInfo.EnvironmentVariables["USERNAME"] = LinuxUser;
                startInfo.EnvironmentVariables["HOME"] = RSyncPath;
                startInfo.EnvironmentVariables["RSYNC_RSH"] = "ssh.exe";
                startInfo.CreateNoWindow = true;
                startInfo.Arguments = arguments;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;

            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.ToString());
            }
            try
            {
                process = Process.Start(startInfo);
                // The client has no input, so one that waits for a password or a stalled host is
                // stopped after 30 seconds, time enough for a first login.
                if (!process.WaitForExit(30000))
                {
                    process.Kill();
                    return false;
                }
                // ssh exits with 255 when it fails itself (login, connection); other codes are the
                // remote command's, and mkdir fails once the folder exists.
                if (process.ExitCode == 255)
                {
                    return false;
                }
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc.ToString());
                Console.WriteLine("Reached here");
                return false;
            }
            finally
            {
                process.Dispose();
            }
            // Once ssh has run, the result depends on whether known_hosts exists under SSHPath.
            // SSHPath must end with a path separator, because the file name is appended
            // directly.
            if (File.Exists(SSHPath + "known_hosts") == true)
            {
                return true;
            }
            return false;
        }
    }
}
