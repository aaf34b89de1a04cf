/*
 * Starts the Windows Forms application: it stops if argument parsing fails, adds CorePath to
 * AlternativeDllPaths, carries settings forward, then runs FormMain.
 */
using System;
using System.Windows.Forms;
using DataBrowser.Properties;

namespace DataBrowser
{
    static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            if (!ChemStationMultitechnique.ParseArguments(args))
            {
                return;
            }

            AlternativeDllPaths.Add(ChemStationMultitechnique.CorePath);

            UpgradeSettings();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormMain());
        }

        private static void UpgradeSettings()
        {
            // UpgradeRequired defaults to True, so Upgrade copies earlier stored values once;
            // saving False stops it repeating.
            if (Settings.Default.UpgradeRequired)
            {
                Settings.Default.Upgrade();
                Settings.Default.UpgradeRequired = false;
                Settings.Default.Save();
            }
        }
    }
}
