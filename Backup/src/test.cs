/*
 * Each method overwrites a fixed-name text file in the current working directory with the given
 * string followed by a blank line.
 */
using System.Windows.Forms;
using System.IO;

namespace Backup
{
    public partial class test
    {
        public static void createmyfile1(string str1)
        {
            // The relative name resolves against the process's working directory.
            FileInfo t = new FileInfo("dalretix_log1.txt");
            // CreateText truncates any existing file.
            StreamWriter w = t.CreateText();
            w.WriteLine(str1);
            w.Write(w.NewLine);
            w.Close();
        }

        public static void createmyfile2(string str2)
        {
            FileInfo t1 = new FileInfo("dalretix_log2.txt");            
            StreamWriter w1 = t1.CreateText();
            w1.WriteLine(str2);
            w1.Write(w1.NewLine);
            w1.Close();
        }
    }
}
