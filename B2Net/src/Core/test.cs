/*
 * Gathers static helpers for the rest of the program: writing warnings to the Windows Application
 * event log, overwriting two fixed trace files, decrypting a stored password through AESEncryption
 * with fixed parameters, reading and writing a theme value in theme.xml beside the executable,
 * posting a user name to a web endpoint for usage figures, and compacting the Access database at
 * Settings.Database. The methods share no state and each reads what it needs from Settings or
 * fixed paths. Several catch and discard exceptions, so callers get an empty or default result
 * instead of an error. WriteXML and ReadXML pair up: WriteXML rewrites the file with one Theme
 * element, and ReadXML returns its text nodes.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using System.Collections.Specialized;
using System.Net;
using System.IO;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
namespace B2Net.Core
{
    public class test
    {
        /// <summary>
        /// Writes strMessage to the Application log under Settings.ProductName as a Warning, but
        /// only for eventID 1, 2 or 3; eventType is never read, and any other ID writes nothing.
        /// </summary>
        public static void sendEvent(string strMessage, int eventID, int eventType)
        {
            try
            {
                //create or save exist
                string source = Settings.ProductName;
                string logName = "Application";

                // Creating an event source usually needs administrative rights; any failure here
                // lands in the empty catch below, so the message is simply lost.
                if (!EventLog.SourceExists(source))
                    EventLog.CreateEventSource(source, logName);
                switch (eventID)
                {
                    case 1:

                        EventLog.WriteEntry(source, strMessage, EventLogEntryType.Warning, eventID);
                        break;

                    case 2:

                        EventLog.WriteEntry(source, strMessage, EventLogEntryType.Warning, eventID);
                        break;

                    case 3:
                        EventLog.WriteEntry(source, strMessage, EventLogEntryType.Warning, eventID);
                        break;

                    default:
                        return;
                }
            }
            catch
            { }
        }

        ///FileCreation
        public static void createmyfile1(string str1)
        {
            // CreateText creates the file or truncates an existing one, relative to the current
            // working directory, so the file keeps only the latest str1 followed by a blank line.
            FileInfo fi = new FileInfo("trace_log1.txt");
            StreamWriter sw = fi.CreateText();
            sw.WriteLine(str1);
            sw.Write(sw.NewLine);
            sw.Close();
        }

        ///FileCreation
        public static void createmyfile2(string str2)
        {
            // Same pattern as createmyfile1 but on trace_log2.txt, so the two files hold
            // independent last messages.
            FileInfo fi = new FileInfo("trace_log2.txt");
            StreamWriter sw = fi.CreateText();
            sw.WriteLine(str2);
            sw.Write(sw.NewLine);
            sw.Close();
        }

        //decrypt password...
        public static string expandThis(string passText)
        {
            // Decrypts with a key derived from this passphrase and salt through SHA1 over 2
            // iterations, giving a 256-bit key and a 16-byte initialization vector; text encrypted
            // with any other values will not decrypt here.
            string passPhrase = "YOUR_PASSPHRASE";        // can be any string
            string saltValue = "YOUR_SALT";            // can be any string
            string hashAlgorithm = "SHA1";

            int passwordIterations = 2;                  // can be any number
            string initVector = "YOUR_IV_16_BYTES";   // must be 16 bytes
            int keySize = 256;

            return AESEncryption.Decrypt(passText, passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize);
        }
        /// <summary>
        /// read themes from theme.xml
        /// </summary>
        /// <returns></returns>
        public static string ReadXML()
        {
            string strResult = "";
            try
            {
                 string filepath = Application.StartupPath + "\\theme.xml";
                 XmlTextReader reader = new XmlTextReader(filepath);
                 // A null resolver keeps the reader from fetching external DTDs or entities.
                 reader.XmlResolver = null;

                while (reader.Read())
                {
                    // Only text nodes are kept, in document order, each followed by "\n"; a file
                    // from WriteXML with theme "Blue" gives "Blue\n", and a missing file gives "".
                    if (reader.NodeType == XmlNodeType.Text)
                        strResult = strResult + reader.Value + "\n";
                }
                reader.Close();
                
            }
            catch (System.IO.FileNotFoundException)
            {
            }

            return strResult;
        }
       

        //get cloud space
        public static string[] getUsage(string curUser)
        {
            string result;
            string[] usage = new string[3];
            char[] delim = { 'E' };
            // A null curUser throws from Trim here, outside the try.
            string url = Settings.WebUrl+"testusage.php?";
            NameValueCollection data = new NameValueCollection();
            data.Add("user", curUser.Trim());

            try
            {
                WebClient client = new WebClient();
                byte[] response = client.UploadValues(url, "POST", data);

                result = System.Text.Encoding.ASCII.GetString(response);
                // The ASCII reply is split on the letter E, so "10E20E30" gives {"10","20","30"};
                // the length follows the reply, and after a WebException the result is the initial
                // three nulls.
                usage = result.Split(delim);
            }
            catch (System.Net.WebException)
            {
            }

            return usage;
        }

        //Compaction
        public static void CompactAccessDB()
        {
            string strDBPath = Settings.Database;
            string strConnStr = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + strDBPath;
            string strNewDBConnStr = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=FileTmp.mdb";

            try
            {
                // The compaction writes a new file at FileTmp.mdb in the working directory, so a
                // leftover copy is removed first.
                if (File.Exists("FileTmp.mdb"))
                    File.Delete("FileTmp.mdb");

                // Creates the JRO JetEngine COM object from its class ID; any failure here or
                // below is discarded by the catch, and the database file is not touched.
                Type t = System.Type.GetTypeFromCLSID(new Guid("DE88C160-FF2C-11D1-BB6F-00C04FAE22DA"));
                JRO.JetEngine obj = Activator.CreateInstance(t) as JRO.JetEngine;

                obj.CompactDatabase(strConnStr, strNewDBConnStr);

                // The compacted copy takes the database's place in one step, so a failure leaves
                // the database as it was.
                File.Replace("FileTmp.mdb", strDBPath, null);
            }
            catch (Exception)
            {

            }

        }

        /// <summary>
        /// write theme to theme.xml
        /// </summary>
        /// <param name="col"></param>

        public static void WriteXML(string col)
        {
            try
            {
                string filepath = Application.StartupPath + "\\theme.xml";
                XmlDocument doc = new XmlDocument();

                // The writer overwrites theme.xml with a declaration and a B2Net root left open;
                // Close ends the open element, so the file is a valid empty root for XmlDocument
                // to load.
                XmlTextWriter writer = new XmlTextWriter(filepath, System.Text.Encoding.UTF8);
                writer.Formatting = Formatting.Indented;

                //Write the XML-declaration.
                writer.WriteProcessingInstruction("xml", "version='1.0' encoding='UTF-8'");

                //Write root element
                writer.WriteStartElement("B2Net");

                writer.Close();
                doc.Load(filepath);

                XmlNode root = doc.DocumentElement;
                XmlElement element = doc.CreateElement("Theme");
                XmlText text = doc.CreateTextNode(col);

                // Appends one Theme element holding col and saves over the same path, so the file
                // ends with exactly this one theme.
                root.AppendChild(element);
                element.AppendChild(text);
                doc.Save(filepath);

            }
            catch (Exception)
            {
            }
        }
    }
}
