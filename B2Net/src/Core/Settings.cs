using System;
using System.Diagnostics;

namespace B2Net.Core
{
    /// <summary>
    /// The client's settings: the same values as Backup.core.Settings (taken from it), the product
    /// name of support\setup.xml, and the account that scheduled tasks run under.
    /// </summary>
    public class Settings
    {
        static string strProductName = Backup.core.Settings.readwebInfo("Product");

        /// <summary>
        /// Whether a scheduled task runs as the user who is logged on; with nothing to set it, it
        /// does, and schUser/schPass stay empty.
        /// </summary>
        public static bool scheduleflag = true;
        public static string schUser = "";
        public static string schPass = "";

        private Settings() { }

        public static string ProductName
        {
            get { return strProductName; }
        }

        public static string WebUrl
        {
            get { return Backup.core.Settings.WebUrl; }
        }

        public static string WebServer
        {
            get { return Backup.core.Settings.WebServer; }
        }

        public static string SSHPath
        {
            get { return Backup.core.Settings.SSHPath; }
        }

        public static string SSHPathRsync
        {
            get { return Backup.core.Settings.SSHPathRsync; }
        }

        public static string Database
        {
            get { return Backup.core.Settings.Database; }
        }

        public static string MdbName
        {
            get { return Backup.core.Settings.MdbName; }
        }

        public static string MdbUser
        {
            get { return Backup.core.Settings.MdbUser; }
        }

        public static string MdbPass
        {
            get { return Backup.core.Settings.MdbPass; }
        }

        /// <summary>Sets the working set limits of this process, in bytes; callers ignore a failure.</summary>
        public static void SetWorkingSet(int max, int min)
        {
            Process process = Process.GetCurrentProcess();
            process.MaxWorkingSet = (IntPtr)max;
            process.MinWorkingSet = (IntPtr)min;
        }
    }
}
