using System;
using System.Reflection;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace Backup.core
{
    /// <summary>
    /// Holds all application information that may be accessed by more than one form.
    /// </summary>
    public class Settings
    {
        /// <summary>
        /// CodeBase is a URI, so GetDirectoryName gives "file:\C:\app" on Windows and "file:/app" on
        /// Mono; removing "file:\", then "file:", leaves a plain folder path such as "C:\app".
        /// </summary>
        static string strSSHPathRsync =(Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase)).Replace(@"file:\", "").Replace("file:", "") + @"\rsync\.ssh\";

        static string strDatabase = (Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase)).Replace(@"file:\", "").Replace("file:", "") + @"\data\Backup.mdb";

        static string strSSHPath = (Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase)).Replace(@"file:\", "").Replace("file:", "") + @"\rsync";

        static string strRegisterUrl = @"http://www.vendor.example/register.php";

        static string strLogFile = (Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase)).Replace(@"file:\", "").Replace("file:", "") + @"\backup2net_log.txt";

        static string strTraceLogFile = (Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase)).Replace(@"file:\", "").Replace("file:", "") + @"\tracelog.txt";

        static string strApplicationPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase).Replace(@"file:\", "").Replace("file:", "");

        /// <summary>
        /// Version and patch are fixed at build time and never read from configuration.
        /// </summary>
        static double dVersion = 1.1;

        static double dPatch = 0.0;

        /// <summary>
        /// Static initializers run in textual order, so these XML reads happen when Settings is
        /// first used, after the path fields above are set.
        /// </summary>
        static string strActiveServer = Settings.setValue("Backupserver");

        /// <summary>
        /// Read from support\setup.xml, not config.xml, so WebUrl and WebServer can come from
        /// different files.
        /// </summary>
        static string strWebUrl = Settings.readwebInfo("Webserver");

        /// <summary>
        /// Reads the Backupserver entry, so WebServer starts out equal to ActiveServer, not the
        /// Webserver value.
        /// </summary>
        static string strWebServer = Settings.setValue("Backupserver");

        static string strMdbUser = Settings.setValue("DBUser");

        /// <summary>
        /// The key must be "DBPass" to match the switch in setValue, even though the XML element is
        /// named DBPassword.
        /// </summary>
        static string strMdbPass = Settings.setValue("DBPass");

        static string strMdbName = Settings.setValue("Database");

        static string strProduct = Settings.readwebInfo("Product");
      
        /// <summary>
        /// Initializes a new instance of the <see cref="Settings"/> class.
        /// </summary>
        private Settings() { }

        #region " Public Static Members "

        /// <summary>
        /// Gets the patch info.
        /// </summary>
        public static double PatchInfo
        {
            get { return dPatch ; }
        }
        /// <summary>
        /// Gets the version info.
        /// </summary>
        public static double VersionInfo
        {
            get { return dVersion ; }
        }
        /// <summary>
        /// Gets or sets the active server
        /// </summary>
        /// <value>The active server.</value>
        public static string ActiveServer
        {
            get { return strActiveServer; }
            set { strActiveServer = value; }
        }

        /// <summary>
        /// Gets the rsync SSH path.
        /// </summary>
        /// <value>The rsync SSH path.</value>
        public static string SSHPathRsync
        {
            get { return strSSHPathRsync; }
        }

        /// <summary>
        /// Gets the Settings application path.
        /// </summary>
        /// <value>The application path.</value>
        public static string ApplicationPath
        {
            get { return strApplicationPath; }
        }

        /// <summary>
        /// Gets the Settings log file.
        /// </summary>
        /// <value>The log file.</value>
        public static string LogFile
        {
            get { return strLogFile; }
        }

        /// <summary>
        /// Gets the Settings trace log file.
        /// </summary>
        /// <value>The trace log file.</value>
        public static string TraceLogFile
        {
            get { return strTraceLogFile; }
        }

        /// <summary>
        /// Gets the Mdb name.
        /// </summary>
        /// <value>The Mdb name.</value>
        public static string MdbName
        {
            get { return strMdbName; }
        }

        /// <summary>
        /// Gets the MDB user.
        /// </summary>
        /// <value>The MDB user.</value>
        public static string MdbUser
        {
            get { return strMdbUser; }
        }

        /// <summary>
        /// Gets the MDB pass.
        /// </summary>
        /// <value>The MDB pass.</value>
        public static string MdbPass
        {
            get { return strMdbPass; }
        }

        /// <summary>
        /// Gets the register URL.
        /// </summary>
        /// <value>The register URL.</value>
        public static string RegisterUrl
        {
            get { return strRegisterUrl; }
        }

        /// <summary>
        /// Gets the settings web url.
        /// </summary>
        /// <value>The web URL.</value>
        public static string WebUrl
        {
            get { return strWebUrl; }
        }

        /// <summary>
        /// Gets the settings web server.
        /// </summary>
        /// <value>The web server.</value>
        public static string WebServer
        {
            get { return strWebServer; }
            set { strWebServer = value; }
        }

        /// <summary>
        /// Gets the settings database.
        /// </summary>
        /// <value>The database.</value>
        public static string Database
        {
            get { return strDatabase; }
        }

        /// <summary>
        /// Gets the Settings SSH path.
        /// </summary>
        /// <value>The SSH path.</value>
        public static string SSHPath
        {
            get { return strSSHPath; }
        }

        /// <summary>
        /// Returns the Webserver or Product text from support\setup.xml; an unknown key, or any
        /// load or parse failure, gives an empty string.
        /// </summary>
        public static string readwebInfo(string info)
        { 
           string webinfo=""; //Webserver
           string productinfo=""; //Product

           XmlDocument jobsDocument = new XmlDocument();
           // With no resolver, external DTDs and entities are not fetched while loading.
           jobsDocument.XmlResolver = null;
           string jobsPath = Application.StartupPath + @"\support\setup.xml";
           try
           {
               jobsDocument.Load(jobsPath);

               // When several Configuration elements exist, the values from the last one win.
               XmlNodeList jobsNodeList = jobsDocument.GetElementsByTagName("Configuration");

               // iterate thought the XmlNodeList using the foreach statement.
               foreach (XmlNode jobsNode in jobsNodeList)
               {
                   // we need to cast the 'jobsNode', which has a type of 'XmlNode',
                   // into type 'XmlElement', so we get access to all the funtionality derived form 'XmlElement'
                   XmlElement jobElement = (XmlElement)jobsNode;


                   // A Configuration element missing Webserver or Product indexes past the end,
                   // throws, and lands in the empty-string catch.
                   webinfo =jobElement.GetElementsByTagName("Webserver")[0].InnerText;
                   productinfo =jobElement.GetElementsByTagName("Product")[0].InnerText;
                   
               }

               switch(info)
              {
                   case "Webserver":
                       return webinfo;                       
                       
                   case "Product":
                       return productinfo; 
                   }
               
               return "";
           }
           catch (Exception ex)
           {
           }
           return "";
        }
        /// <summary>
        /// Reads one named entry from config.xml and passes it through test.expandThis; if the file
        /// or any expected element is missing, built-in defaults are returned instead.
        /// </summary>
        public static string setValue(string section)
        {
            string strbackupserver = "";
            string strwebserver = "";
            string strdatabase = "";
            string strdbuser = "";
            string strdbpassword = "";
            string strvalue = "";
            string strproduct = "";



            XmlDocument jobsDocument = new XmlDocument();
            jobsDocument.XmlResolver = null;
            // Application.StartupPath is the executable's folder, independent of the working
            // directory used by the trace files.
            string jobsPath = Application.StartupPath + @"\config.xml";

            try
            {
                jobsDocument.Load(jobsPath);

                XmlNodeList jobsNodeList = jobsDocument.GetElementsByTagName("Configuration");

                // iterate thought the XmlNodeList using the foreach statement.

                foreach (XmlNode jobsNode in jobsNodeList)
                {
                    // we need to cast the 'jobsNode', which has a type of 'XmlNode',
                    // into type 'XmlElement', so we get access to all the funtionality derived form 'XmlElement'
                    XmlElement jobElement = (XmlElement)jobsNode;
                   

                    // All six elements are read before the switch, so a single missing element
                    // sends every key to the defaults.
                    strbackupserver = jobElement.GetElementsByTagName("Backupserver")[0].InnerText;
                    strwebserver =     jobElement.GetElementsByTagName("Webserver")[0].InnerText;
                    strdatabase =      jobElement.GetElementsByTagName("Database")[0].InnerText;
                    strdbuser =        jobElement.GetElementsByTagName("DBUser")[0].InnerText;
                    strdbpassword =    jobElement.GetElementsByTagName("DBPassword")[0].InnerText;
                    strproduct =       jobElement.GetElementsByTagName("Product")[0].InnerText;
                 }


                 // An unrecognised section name returns an empty string in both the normal and the
                 // fallback path.
                 switch(section)
                 {
                    case "Backupserver":strvalue =test.expandThis(strbackupserver);break;
                    case "Webserver":       strvalue =test.expandThis(strwebserver);break;
                    case "Database":       strvalue =test.expandThis(strdatabase);break;
                    case "DBUser":      strvalue =test.expandThis(strdbuser);break;
                    case "DBPass": strvalue =test.expandThis(strdbpassword);break;
                    case "Product":strvalue =test.expandThis(strproduct);break;
                    default :strvalue = "";break;

                 }
            }
            catch (Exception ex)
            {
                // The defaults are used whenever loading or reading throws, including when
                // expandThis throws, and they are returned without expansion.
                switch (section)
                {
                    case "Backupserver": strvalue = "192.168.0.11"; break;
                    case "Webserver": strvalue = "http://192.168.0.11/cylerio1.1/"; break;
                    case "Database": strvalue = "cylerio"; break;
                    case "DBUser": strvalue = "root"; break;
                    case "DBPass": strvalue = "DB_PASSWORD_PLACEHOLDER"; break;
                    case "Product": strvalue = "CyleRio"; break;
                    default: strvalue = ""; break;

                }
            }
            return strvalue;
            
        }
        #endregion
    }
}
