/*
 * Starts the WinForms application. It collects the processes sharing this process's name and
 * creates a PhysicalDrive. It stores the first drive's id in frmBrowser.PhysicalDiskForScan before
 * the form is built, then runs frmBrowser as the main window.
 */
using System;
using System.Windows.Forms;
using Recovery.PhysicalMedia;
using DraneRo.GUI;

namespace GEmailRecovery.GUI
{
    static class Program
    {

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {

            
            string thisProcessName = System.Diagnostics.Process.GetCurrentProcess().ProcessName;

            System.Diagnostics.Process[] MailRecovery =
                System.Diagnostics.Process.GetProcessesByName(thisProcessName);

            Recovery.PhysicalMedia.PhysicalDrive objphsDrive = new Recovery.PhysicalMedia.PhysicalDrive();
            frmBrowser.PhysicalDiskForScan = PhysicalDrive.GetFirstDriveId();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmBrowser());
        }
    }
}
