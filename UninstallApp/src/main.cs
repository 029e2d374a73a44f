/*
 * Asks the user to confirm the removal and, on Yes, starts Windows Installer to uninstall the
 * product identified by a fixed product code. On No, the process exits with code 0.
 */
namespace UninstallApp
{
    using System;
    using System.Diagnostics;
    using System.Windows.Forms;

    public class main
    {
        [STAThread]
        private static void Main()
        {
            // Button2 makes No the default, so pressing Enter declines.
            DialogResult result = MessageBox.Show("Are you sure you want to remove BackuperV2.1 from your computer?", "Uninstall Confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            if (result == DialogResult.Yes)
            {
                string guid = "{4C22BA97-78A4-4AA8-B6DC-1D1ED0343DA2}";
                string sysdir = Environment.GetFolderPath(Environment.SpecialFolder.System); 

                try
                {                                                                                                           
                    Process proc = new Process();
                    proc.StartInfo.FileName = sysdir + @"\msiexec.exe";
                    // /x uninstalls by product code, /qr shows a reduced installer UI, and
                    // REMOVE=ALL removes every feature.
                    proc.StartInfo.Arguments = " /x " + guid + " /qr REMOVE=ALL";
                    proc.StartInfo.CreateNoWindow = true;
                    // Start returns without waiting for the uninstall, and the empty catch
                    // discards any launch failure, so the app simply ends.
                    proc.Start();
                }
                catch (Exception)
                {
                }
            }
            else
            {
                Environment.Exit(0);
            }
        }
    }
}
