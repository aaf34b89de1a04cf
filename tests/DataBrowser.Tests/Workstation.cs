/*
 * Builds a private copy of the repository's stubs/workstation tree under the temp folder, adds a
 * [PCS,7] section to its chemstation.ini, makes the copy the process's current folder and deletes
 * instrument 7's settings file. Start runs the program's argument parsing against that setup and
 * reloads Settings. Dispose restores the previous folder and removes the copy. The current folder
 * and Settings.Default are shared by the whole process, so the assembly attribute turns off
 * parallel test runs.
 */
using System;
using System.IO;
using System.Linq;
using DataBrowser.Properties;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DataBrowser.Tests
{
    /// <summary>
    /// A copy of stubs/workstation in a temporary folder, made the current folder (where the
    /// program finds chemstation.ini under Mono), with instrument 7 added so the tests keep to
    /// their own settings file.
    /// </summary>
    public sealed class Workstation : IDisposable
    {
        /// <summary>
        /// Used as the first program argument, in the added ini section and in the settings file
        /// name, so all three refer to the same instrument.
        /// </summary>
        public const string Instrument = "7";
        public readonly string Root;
        /// <summary>
        /// Set by the field initializer, so it holds the folder from before the constructor body
        /// changes it.
        /// </summary>
        private readonly string _previousDirectory = Environment.CurrentDirectory;

        public Workstation()
        {
            // The "N" format gives 32 hex digits without hyphens, so each instance gets its own
            // folder.
            Root = Path.Combine(Path.GetTempPath(), "databrowser-tests", Guid.NewGuid().ToString("N"));
            Copy(RepoPath("stubs", "workstation"), Root);
            // The leading newline keeps the new section off the last line of the copied file.
            // _DATAPATH$ is given relative to Root.
            File.AppendAllText(Path.Combine(Root, "chemstation.ini"),
                "\n[PCS," + Instrument + "]\nInstName=Test Instrument " + Instrument + "\n_DATAPATH$=data\n");
            Environment.CurrentDirectory = Root;
            File.Delete(SettingsFile);
        }

        public static string SettingsFile => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "DataBrowser", "settings" + Instrument + ".config");

        public static string RepoPath(params string[] parts)
        {
            // Walks up from the test assembly's folder to the first ancestor that holds
            // stubs/workstation; RepoPath("stubs", "workstation") then yields that ancestor joined
            // with both parts.
            var dir = new DirectoryInfo(Path.GetDirectoryName(typeof(Workstation).Assembly.Location));
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs", "workstation")))
                dir = dir.Parent;
            return Path.Combine(new[] { dir.FullName }.Concat(parts).ToArray());
        }

        public string this[string relative] => Path.Combine(Root, relative);

        /// <summary>Parses the arguments as the program's start does and reads the settings afresh.</summary>
        public bool Start(string instance = "1", string offline = "1")
        {
            var started = ChemStationMultitechnique.ParseArguments(new[] { Instrument, instance, offline, "DDE", "temp\\" });
            Settings.Default.Reload();
            return started;
        }

        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (var file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (var dir in Directory.GetDirectories(from))
                Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
        }

        public void Dispose()
        {
            // Root is left first, so it is no longer the current folder when it is deleted.
            Environment.CurrentDirectory = _previousDirectory;
            Directory.Delete(Root, true);
        }
    }
}
